/*
 * Drops a unit when its inductive trigger fires, then returns it. OnInductive sets isDrop, and
 * each physics step offsets the unit by dropSpeed*fixedDeltaTime along CDirection(inductiveDir),
 * capped at dropMaxDis when that is positive. Reaching the cap or entering a collisionTarget unit
 * stops the fall and, unless closeRe is set, moves the unit back to initPos at reSpeed.
 * First-player revive (when playerReviveRe is set) and a restart after all players died put it
 * back at once.
 */
using UnityEngine;

[SkillInfo(Name = "感应下落")]
public class SK_InductiveDrop : InductiveSkill
{

    [Info(Name = "掉落速度")]
    public float dropSpeed = 6;

    [Info(Name = "掉落最大距离")]
    public float dropMaxDis = -1;

    [Info(Name = "返回速度")]
    public float reSpeed = 2;

    [Info(Name = "碰撞返回目标类型")]
    public string collisionTarget = "Obstacle";

    [Info(Name = "玩家复活重置")]
    public bool playerReviveRe = true;

    float dropDis;

    bool isDrop;

    Vector2 initPos;

    bool isCollision;

    float initScale;

    [Info(Name = "关闭返回")]
    public bool closeRe;

    float initAlpha = 1;

    protected override void AddEvent()
    {
        base.AddEvent();
        // RemoveEvent checks the same flag, so it must not change between the two calls or the
        // handler stays attached.
        if (playerReviveRe)
        {
            Game.E_FirstPlayerRevive += PlayerReviveRe;
        }
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        if (playerReviveRe)
        {
            Game.E_FirstPlayerRevive -= PlayerReviveRe;
        }
    }

    void PlayerReviveRe()
    {
        dropDis = 0;
        unit.SetPos(initPos);
        SetActive(true);
        isCollision = false;
        isDrop = false;
    }

    public override void OnReGame()
    {
        base.OnReGame();
        if (Game.isAllPlayerDeath)
        {
            dropDis = 0;
            unit.SetPos(initPos);
            SetActive(true);
            isCollision = false;
            isDrop = false;
        }
    }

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

        if (isDrop)
        {
            var dt = dropSpeed * UnityEngine.Time.fixedDeltaTime;
            // Example: dropMaxDis 3, dropDis 2.95 and dt 0.12 clamp dt to 0.05 and set dropDis to
            // 3; with dropMaxDis 0 or below, distance is not tracked.
            if (dropMaxDis > 0)
            {
                if (dropDis + dt > dropMaxDis)
                {
                    dt = dropMaxDis - dropDis;
                    dropDis = dropMaxDis;
                }
                else
                {
                    dropDis += dt;
                }
            }

            unit.SetPosOffset(CDirection(inductiveDir) * dt);
        }

        // This runs after the move, so the step that hits the cap starts the return at once.
        if (dropMaxDis > 0 && dropDis >= dropMaxDis)
        {
            dropDis = 0;
            isCollision = true;
            isDrop = false;
        }

        if (isCollision && !closeRe)
        {
            unit.SetPos(Vector2.MoveTowards(unit.GetPos(), initPos, reSpeed * UnityEngine.Time.fixedDeltaTime));

            // MoveTowards yields initPos exactly once the remaining distance is within one step's
            // reach, so this check ends the return.
            if (unit.GetPos() == initPos)
            {
                SetActive(true);
                isCollision = false;
                isDrop = false;
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        if (!isDrop || !TargetDetection(targetUnit, collisionTarget))
        {
            return;
        }

        base.OnEnter_Unit(targetUnit);

        dropDis = 0;

        isCollision = true;
        isDrop = false;
    }

    protected override void OnInductive(InductiveInfo ii)
    {
        base.OnInductive(ii);
        isDrop = true;
    }
}
