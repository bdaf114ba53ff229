/*
 * Makes a unit shake, fall and respawn in a loop. After delay runs out, it jitters around initPos
 * for dropStartTime seconds, then falls at dropSpeed until it enters a collisionTarget unit. It
 * then fades out over reTime seconds with collisions off and returns to initPos at its initial
 * alpha to start again.
 */
using UnityEngine;

[SkillInfo(Name = "下落")]
public class SK_Drop : Skill
{
    [Info(Name = "碰撞目标")]
    public string collisionTarget = "Obstacle";

    [Info(Name = "掉落延迟")]
    public float delay;

    [Info(Name = "掉落开始时间")]
    public float dropStartTime = 2;
    float dropStartTime_ = 0;

    [Info(Name = "抖动幅度")]
    public float jitterSpeed = 0.5f;
    float jitterInterval_;

    [Info(Name = "抖动间隔")]
    public float jitterInterval = 0.1f;

    [Info(Name = "掉落速度")]
    public float dropSpeed = 5f;

    [Info(Name = "重置时间")]
    public float reTime = 0.25f;
    float reTime_ = 0;

    bool isDrop;

    Vector2 initPos;

    bool isCollision;

    float initScale;

    float initAlpha = 1;

    protected override void OnInit()
    {
        base.OnInit();
        initPos = unit.GetPos();
        initAlpha = unit.GetAlpha();
        unit.SetDepth(unit.GetDepth() + 0.01f);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // delay is consumed from the field itself, so it applies once, not each cycle.
        if (delay > 0)
        {
            delay -= UnityEngine.Time.fixedDeltaTime;
            return;
        }

        if (dropStartTime_ < dropStartTime && !isDrop)
        {
            jitterInterval_ += UnityEngine.Time.fixedDeltaTime;
            // Each jitterInterval the unit switches sides of initPos by
            // jitterSpeed*fixedDeltaTime, e.g. 0.5*0.02 = 0.01 units; starting level with initPos,
            // it goes left first.
            if (jitterInterval_ >= jitterInterval)
            {
                if (unit.GetPos().x < initPos.x)
                {
                    unit.SetPos(initPos + new Vector2(1, 0) * jitterSpeed * UnityEngine.Time.fixedDeltaTime);
                }
                else
                {
                    unit.SetPos(initPos + new Vector2(-1, 0) * jitterSpeed * UnityEngine.Time.fixedDeltaTime);
                }
                jitterInterval_ = 0;
            }

            dropStartTime_ += UnityEngine.Time.fixedDeltaTime;

            if (dropStartTime_ >= dropStartTime)
            {
                unit.SetPos(initPos);
                isDrop = true;
            }
        }

        if (isDrop)
        {
            transform.Translate(0, -dropSpeed * UnityEngine.Time.fixedDeltaTime, 0);
        }

        if (isCollision)
        {
            // reTime_ is a 0 to 1 fraction: with reTime 0.25 and a 0.02 step it rises 0.08 per
            // step and reaches 1 after 13 steps.
            reTime_ += UnityEngine.Time.fixedDeltaTime / reTime;

            unit.SetAlpha(UnityEngine.Mathf.Lerp(initAlpha, 0, reTime_));

            if (reTime_ >= 1)
            {
                // Resetting dropStartTime_ while isDrop is already false restarts the jitter
                // phase.
                dropStartTime_ = 0;
                unit.SetAlpha(initAlpha);
                unit.SetPos(initPos);
                reTime_ = 0;
                isCollision = false;
                unit.SetCollisionEnabled(true);
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        // Hits count only while falling, so contacts during jitter or fade are ignored.
        if (!isDrop || !TargetDetection(targetUnit, collisionTarget))
        {
            return;
        }

        base.OnEnter_Unit(targetUnit);

        isCollision = true;
        isDrop = false;
        unit.SetCollisionEnabled(false);
    }
}
