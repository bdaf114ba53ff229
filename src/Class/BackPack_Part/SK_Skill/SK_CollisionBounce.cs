/*
 * Bounce pad. When a target unit with a cu component collides, its player-control forces and jump
 * count are reset and its force is cleared. It is then pushed along the contact normal by force,
 * with an optional squash animation on the pad.
 */
using static Data;
using UnityEngine;

/// <summary>
/// 技能_碰撞反弹
/// </summary>
[SkillInfo(Name = "碰撞反弹", AffectTargetType = "Player")]
public class SK_CollisionBounce : Skill
{
    /// <summary>
    /// 反弹力度
    /// </summary>
    [Info(Name = "反弹力度")]
    public float force = 400;
    /// <summary>
    /// 使用动画
    /// </summary>
    [Info(Name = "使用动画")]
    public bool useAni = true;
    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        if (!TargetDetection(ci.unit)) {
            return;
        }
        if (ci.unit.cu) {
            SK_PlayerControl pc = (SK_PlayerControl)ci.unit.GetSkill(typeof(SK_PlayerControl));
            if (pc) {
                pc.OnClearForce();
                pc.SetCurrentJumpCount(0);
            }
            ci.unit.cu.ClearForce();
            // With normal (0, 1) and the default 400, the push is (0, 400).
            ci.unit.cu.AddForce(ci.normal * force);
            if (useAni) {
                XTween xt = XTween.Create(gameObject);
                // Over 0.3 s, the scale goes from 1 up to 1.2 at 60 percent and back to 1.
                xt.AddAnimationCurve("Scale", 0.3f, new XTween.TV(0, 1), new XTween.TV(0.6f, 1.2f), new XTween.TV(1, 1));
            }
        }
    }
}
