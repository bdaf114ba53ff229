/*
 * Sends the configured key and key type to each entering unit that passes target detection,
 * through OnPlayerInput on a frame-delay timer, and stops after count triggers.
 */
using UnityEngine;
using static Data;
[SkillInfo(Name = "碰撞交互", AffectTargetType = "Player")]
public class SK_CollisionInteraction : Skill
{
    [Info(Name = "按键")]
    public ControlKey ck = ControlKey.Interaction;
    [Info(Name = "按键类型")]
    public int ckType;
    [Info(Name = "触发次数")]
    public int count = 1;
    private int count_;
    private Unit targetUnit;
    public override void OnEnter_Unit(Unit targetUnit)
    {
        // A count of zero or less never reaches this limit, so triggers are unlimited. With count
        // 1, only the first detected entry acts.
        if (count > 0 && count_ >= count) {
            return;
        }
        if (!TargetDetection(targetUnit)) {
            return;
        }
        count_++;
        base.OnEnter_Unit(targetUnit);
        this.targetUnit = targetUnit;
        Timer.Create_DelayFrame(RunInteraction, 0);
    }
    private void RunInteraction()
    {
        targetUnit.OnPlayerInput(ck, ckType);
    }
}
