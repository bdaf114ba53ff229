using UnityEngine;

/// <summary>
/// 技能_宝箱：玩家碰到时打开宝箱，获得里面的资源（只能打开一次，打开后变暗）
/// </summary>
[SkillInfo(Name = "宝箱", AffectTargetType = "Player")]
public class SK_TreasureBox : Skill
{
    private bool isOpen;

    [Info(Name = "资源类型", Explain = "Gold = 金币\nDiamond = 钻石\nStar = 星星")]
    public string resourceName = "Gold";

    [Info(Name = "资源数量")]
    public int number = 5;

    [Info(Name = "添加到基础数量")]
    public bool addToBase = true;

    protected override void OnInit()
    {
        base.OnInit();
        if (unit.GetArchiveData<bool>(typeof(SK_TreasureBox).Name))
        {
            Open();
        }
        GameResourceData grd = GameResourceManager.GetResourceData(resourceName);
        if (grd != null && !GameWorld.IsWorldMode && addToBase)
        {
            GameResourceManager.SetResourceBase(grd, grd.baseValue < 0 ? number : grd.baseValue + number);
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (isOpen || !TargetDetection(targetUnit))
        {
            return;
        }
        Player.triggerPlayer = targetUnit.GetPlayer();
        GameResourceManager.AddResource(resourceName, number);
        Player.triggerPlayer = null;
        unit.AddArchiveData(typeof(SK_TreasureBox).Name, true);
        Open();
        PrefabManager.CreatePrefab("SE_Gold", unit.GetPos(), 2);
        MusicManager.CreateSound(MusicManager.Get("Reward"));
    }

    private void Open()
    {
        isOpen = true;
        unit.SetColor(new Color(0.5f, 0.5f, 0.5f, 1f), true);
    }
}
