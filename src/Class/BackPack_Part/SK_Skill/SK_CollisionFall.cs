/*
 * Falling platform. It stays kinematic until something rests on top, then turns dynamic for time
 * seconds. After that, a timer puts it back at its initial position, stops it and makes it
 * kinematic again.
 */
using static Data;
using UnityEngine;

[SkillInfo(Name = "碰撞坠落")]
public class SK_CollisionFall : Skill
{
    [Info(Name = "坠落持续时间")]
    public float time = 3.0f;
    private bool isFall;
    private Vector2 initPos;
    protected override void OnInit()
    {
        base.OnInit();
        if (r2d) {
            r2d.isKinematic = true;
            initPos = r2d.position;
        }
    }
    public override void OnStay_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        // The isFall guard keeps a second timer from starting while a fall is in progress.
        if (isFall || r2d == null) {
            return;
        }
        base.OnStay_CollisionInfo(ci);
        if (ci.cdv == Vector2.up) {
            r2d.isKinematic = false;
            isFall = true;
            Timer.Create(FallEnd, time);
        }
    }
    private void FallEnd()
    {
        isFall = false;
        r2d.position = initPos;
        r2d.velocity = Vector2.zero;
        r2d.isKinematic = true;
    }
}
