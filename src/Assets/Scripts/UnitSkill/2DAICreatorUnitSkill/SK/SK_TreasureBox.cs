/*
 * Gives the inherited resource reward once, on the first contact by a qualifying unit, then marks
 * the box as opened. The opened flag is stored in the unit's archive data under the class name,
 * and OnInit reads it back, so a box opened earlier stays opened and grey when loaded again.
 */
using UnityEngine;

/// <summary>
/// 技能_宝箱：玩家碰到时打开宝箱，获得里面的资源（同添加资源，但只能打开一次，打开后留下并变暗）
/// </summary>
[SkillInfo(Name = "宝箱", AffectTargetType = "Player")]
public class SK_TreasureBox : SK_AddResource
{
    private bool isOpen;

    protected override void OnInit()
    {
        base.OnInit();
        if (unit.GetArchiveData<bool>(typeof(SK_TreasureBox).Name))
        {
            Open();
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        if (isOpen || !TargetDetection(targetUnit))
        {
            return;
        }
        // triggerPlayer is set only while OnRun runs and reset to null right after.
        Player.triggerPlayer = targetUnit.GetPlayer();
        OnRun();
        Player.triggerPlayer = null;
        // The flag is written before Open, under the same key that OnInit reads.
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
