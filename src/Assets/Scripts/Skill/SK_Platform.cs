/*
 * Turns the unit's collider into a one-way platform by adding a PlatformEffector2D at init when
 * penetrable is set. It can also keep the effector's rotational offset in step with the unit's
 * rotation on every update.
 */
using UnityEngine;

[SkillInfo(Name = "平台")]
public class SK_Platform : Skill {
    [Info(Name = "可以穿透")]
    public bool penetrable = true;
    //角度
    [Info(Name = "旋转偏移")]
    public float rotationalOffset;

    [Info(Name = "根据单位角度旋转")]
    public bool useUnitRotate;

    [Info(Name = "表面弧度")]
    public float surfaceArc = 120;

    private PlatformEffector2D pe2d;

    public override void OnUpdate() {
        base.OnUpdate();

        if (pe2d != null) {
            if (useUnitRotate) {
                // Example: a unit rotation of 90 and a rotationalOffset of 10 give an effector
                // offset of 100 degrees.
                pe2d.rotationalOffset = unit.GetRotate() + rotationalOffset;
            }
        }
    }

    protected override void OnInit() {
        base.OnInit();

        if (c2d && penetrable) {
            pe2d = c2d.gameObject.AddComponent<PlatformEffector2D>();
            // The collider must be marked as used by the effector, or the effector has no effect
            // on it.
            c2d.usedByEffector = true;

            pe2d.useColliderMask = false;

            pe2d.rotationalOffset = rotationalOffset;
            pe2d.surfaceArc = surfaceArc;
        }
    }
}
