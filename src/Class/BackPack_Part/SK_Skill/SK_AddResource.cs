/*
 * Collectible that adds a game resource. At init, it may raise the resource's base value. When a
 * target unit touches it, the resource is added once, the pickup is recorded in the unit's archive
 * data, and the pickup plays an effect and a sound and deletes itself. A pickup already recorded
 * is greyed out and still vanishes on touch, but adds nothing.
 */
using static Data;
using UnityEngine;

[Info(Name = "添加资源")]
[SkillInfo(AffectTargetType = "Player")]
public class SK_AddResource : Skill
{
    private bool addEnd;
    [Info(Name = "资源类型", Explain = "Gold = 金币\nDeath = 死亡次数")]
    public string resourceName = "Gold";
    [Info(Name = "资源数量")]
    public int number = 1;
    [Info(Name = "添加到基础数量")]
    public bool addToBase = true;

    protected override void OnInit()
    {
        base.OnInit();
        bool value = unit.GetArchiveData<bool>(typeof(SK_AddResource).Name);
        if (value) {
            unit.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
            addEnd = value;
        }
        GameResourceData grd = GameResourceManager.GetResourceData(resourceName);
        if (grd != null && !GameWorld.IsWorldMode && addToBase) {
            // A negative base is replaced outright: base -1 with number 1 becomes 1, while base 3
            // becomes 4.
            if (grd.baseValue < 0) {
                GameResourceManager.SetResourceBase(grd, number);
            }
            else {
                GameResourceManager.SetResourceBase(grd, grd.baseValue + number);
            }
        }
    }
    public override void OnRun()
    {
        base.OnRun();
        if (relatedItemData != null) {
            GameResourceManager.AddResource(relatedItemData.relatedValue, number);
        }
        else {
            GameResourceManager.AddResource(resourceName, number);
        }
    }
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit)) {
            if (!addEnd) {
                // The trigger player is set only for the duration of OnRun and cleared right
                // after.
                Player.triggerPlayer = targetUnit.GetPlayer();
                OnRun();
                Player.triggerPlayer = null;
                unit.AddArchiveData(typeof(SK_AddResource).Name, true);
            }
            PrefabManager.CreatePrefab("SE_Gold", unit.GetPos(), 2);
            MusicManager.CreateSound(MusicManager.Get("Reward"));
            unit.Delete();
        }
    }
}
