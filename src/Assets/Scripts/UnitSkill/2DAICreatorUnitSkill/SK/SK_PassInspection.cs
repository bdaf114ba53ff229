/// <summary>
/// 技能_通行检测：挡住玩家，玩家的资源达到需求数量后才可以通过
/// </summary>
[SkillInfo(Name = "通行检测", AffectTargetType = "Player")]
public class SK_PassInspection : Skill
{
    [Info(Name = "需求资源名字")]
    public string needResource = "Gold";

    [Info(Name = "需求资源数量", Explain = "小于0表示需要收集全部（资源的基础值）")]
    public int needResourceCount = -1;

    private bool isPass;

    private float NeedCount(GameResourceData grd)
    {
        // A negative count means the resource's baseValue. Example: -1 with baseValue 30 needs 30;
        // 0 always passes.
        return needResourceCount < 0 ? grd.baseValue : needResourceCount;
    }

    /// <summary>
    /// 检测能否通行
    /// </summary>
    public bool Check()
    {
        GameResourceData grd = GameResourceManager.GetResourceData(needResource);
        // A resource name that is not found never blocks.
        return grd == null || grd.value >= NeedCount(grd);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        bool be = Check();
        // Collider and alpha change only when the state flips, not every frame.
        if (be != isPass)
        {
            isPass = be;
            if (c2d)
            {
                // A trigger collider no longer blocks physically, so the player can walk through
                // once the requirement is met.
                c2d.isTrigger = be;
            }
            if (us)
            {
                if (be)
                {
                    // Half the initial alpha shows that the gate is open.
                    us.SetAlpha(us.GetInitColor().a * 0.5f);
                }
                else
                {
                    us.SetAlphaToDefault();
                }
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (!isPass && TargetDetection(targetUnit))
        {
            GameResourceData grd = GameResourceManager.GetResourceData(needResource);
            if (grd != null)
            {
                // The message is shown only while the gate is closed and the unit qualifies.
                UI_InfoPanel.AddInfo("<color=red>需要 " + NeedCount(grd) + " " + grd.Name + " 才能通过</color>", -1);
            }
        }
    }
}
