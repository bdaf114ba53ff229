/*
 * Launches target units. On entry it sets the unit's Rigidbody2D velocity to force along this
 * unit's direction, clears the player's force and jump count, and restarts a squash animation that
 * Update plays over animationTime.
 */
using UnityEngine;

[SkillInfo(Name = "弹簧", AffectTargetType = "CU")]
public class SK_Spring : Skill {
    public const string FORCE = "弹力";
    public const string ANGLE = "角度";

    [Info(Name = "力度")]
    public float force = 9;

    [Info(Name = "角度")]
    public float angle;

    private AnimationCurve ac;
    private float animationTime = 0.25f;
    /// <summary>
    /// Progress of the scale animation from 0 to 1; starting at 1 keeps it idle until something
    /// enters.
    /// </summary>
    private float animationTime_ = 1;

    private float soundCreateTime = 0.125f;
    private float soundCreateTime_ = 0;

    protected override void OnInit() {
        float localScaleY = unit.transform.localScale.y;
        ac = new AnimationCurve();
        // The curve is keyed on the initial y scale and peaks at 1.5 times that scale at 60% of
        // the animation, then returns.
        ac.AddKey(0, localScaleY);
        ac.AddKey(0.6f, localScaleY * 1.5f);
        ac.AddKey(1, localScaleY);

        if (c2d) {
            c2d.isTrigger = true;
        }
    }

    public override void OnEnter_Unit(Unit TriggerUnit) {
        if (TargetDetection(TriggerUnit)) {
            // The cast requires every unit that passes TargetDetection to be a PhysicsUnit.
            PhysicsUnit pu = (PhysicsUnit)TriggerUnit;
            // Example: force 9 and a direction of (0,1) give a velocity of (0,9).
            pu.r2d.velocity = force * unit.GetDirection();

            SK_PlayerControl pc = (SK_PlayerControl)pu.GetSkill(typeof(SK_PlayerControl));

            if (pc) {
                pc.OnClearForce();
                pc.SetCurrentJumpCount(0);
            }

            animationTime_ = 0;
            if (soundCreateTime_ <= 0) {
                soundCreateTime_ = soundCreateTime;
            }
        }
    }

    public void Update() {
        if (soundCreateTime_ > 0) {
            soundCreateTime_ -= Time.deltaTime;
        }

        if (animationTime_ < 1) {
            animationTime_ += Time.deltaTime / animationTime;
            // Both axes take the curve value, so the x scale also follows the y-based curve.
            unit.transform.localScale = new Vector2(ac.Evaluate(animationTime_), ac.Evaluate(animationTime_));
        }
    }
}
