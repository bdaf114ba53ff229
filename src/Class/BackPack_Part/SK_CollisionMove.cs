/*
 * Moving platform that travels while a target unit stands on it and returns home otherwise. A
 * collision entry from above by a unit of targetType adds that unit to a rider list and switches
 * on falling with the run sprite. Exits remove riders, and falling stops once the list is empty.
 * Each fixed step, a falling platform moves along dir_ unless it is touching an obstacle, while a
 * platform that is not falling slides back to the position recorded at init.
 */
using static Data;
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "碰撞移动")]
public class SK_CollisionMove : Skill {
    /// <summary>
    /// The movement direction used in OnFixedUpdate, set to the opposite of the unit's direction on
    /// every collision entry.
    /// </summary>
    private Vector2 dir_;
    private bool isFall;
    private Vector2 initPos;
    /// <summary>
    /// Counts the obstacle contacts currently touching; entries add one and exits subtract one, and
    /// movement pauses while the count is above zero.
    /// </summary>
    private int collisionObstacleCount;
    private List<Unit> list = new List<Unit>();
    [Info(Name = "移动速度")]
    public float moveSpeed = 3;
    [Info(Name = "复位速度")]
    public float resetSpeed = 1.5f;
    [Info(Name = "移动方向")]
    public Vector2 dir = new Vector2(0, -1);
    [Info(Name = "碰撞障碍类型")]
    public string collisionObstacleType = "Obstacle";
    [Info(Name = "触发目标类型")]
    public string targetType = "Player";
    [Info(Name = "图标", SetType = typeof(Sprite))]
    public string iconID = "Brick_MovePlatform";
    [Info(Name = "运行时图标", SetType = typeof(Sprite))]
    public string runIconID = "Brick_MovePlatform_Run";
    protected override void OnInit()
    {
        base.OnInit();
        if (r2d) {
            initPos = r2d.position;
            // Freezing the body stops physics from moving it; the position is then driven directly
            // through the transform.
            r2d.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
        PlatformEffector2D pe2d = unit.GetComponentInChildren<PlatformEffector2D>();
        if (pe2d != null) {
            // Cancels the unit's rotation on the effector: a unit rotated 90 gets an offset of
            // -90.
            pe2d.rotationalOffset = -unit.GetRotate();
        }
    }
    public override void OnFixedUpdate()
    {
        if (!r2d) {
            return;
        }
        if (isFall) {
            if (collisionObstacleCount <= 0) {
                // At moveSpeed 3 and a 0.02 s fixed step, this moves 0.06 units per step.
                transform.position += (Vector3)dir_ * moveSpeed * Time.deltaTime;
            }
        }
        else {
            transform.position = Vector2.MoveTowards(transform.position, initPos, resetSpeed * Time.deltaTime);
        }
    }
    private void SetFall(bool isFall)
    {
        this.isFall = isFall;
        if (isFall) {
            unit.SetSprite_ID(runIconID);
        }
        else {
            unit.SetSprite_ID(iconID);
        }
    }
    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnEnter_CollisionInfo(ci);
        if (ci.cdv == Vector2.up) {
            if (TargetDetection(ci.unit, targetType)) {
                if (!list.Contains(ci.unit)) {
                    list.Add(ci.unit);
                }
                SetFall(true);
            }
        }
        if (TargetDetection(ci.unit, collisionObstacleType)) {
            collisionObstacleCount++;
        }
        dir_ = -unit.GetDirection();
    }
    public override void OnExit_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        base.OnExit_CollisionInfo(ci);
        if (list.Contains(ci.unit)) {
            list.Remove(ci.unit);
            if (list.Count <= 0) {
                SetFall(false);
            }
        }
        if (TargetDetection(ci.unit, collisionObstacleType)) {
            collisionObstacleCount--;
        }
    }
}
