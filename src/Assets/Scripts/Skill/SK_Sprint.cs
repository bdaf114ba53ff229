/*
 * Drives a falling block. The body starts kinematic and frozen, and each Update box-casts along
 * the unit's up axis for a target. A hit calls KeyInputStart, which starts a fall along that same
 * axis with growing speed in OnFixedUpdate. Contact with an Obstacle from the up direction calls
 * KeyInputEnd, and the block then glides back to initPos, after which it can trigger again. No
 * casting happens while it is falling or returning.
 */
using UnityEngine;

public class SK_Sprint : Skill {
    public float fallingSpeed = 3;
    public float fallingAcceleratedSpeed = 10;
    private float fallingAcceleratedSpeed_;
    public float returnSpeed = 1.5f;

    private Vector2 initPos;
    private bool isFalling;
    private bool isReturn;

    protected override void OnInit() {
        base.OnInit();

        if(r2d){
            r2d.gravityScale = 0;
            r2d.isKinematic = true;
            r2d.constraints = RigidbodyConstraints2D.FreezeAll;
        }
        
        // Home position used by the return phase.
        initPos = transform.position;
    }

    public override void OnFixedUpdate() {
        base.OnFixedUpdate();

        //下降
        if (isFalling && r2d) {
            // Movement follows the local up axis, like the cast, and combines a fixed part from
            // fallingSpeed with a part that grows by fallingAcceleratedSpeed each second.
            Vector2 v = transform.TransformDirection(new Vector3(0, fallingSpeed * Time.fixedDeltaTime, 0));

            // Example: after 0.5 seconds with the defaults, the speed is 3 + 5 = 8 units per
            // second.
            fallingAcceleratedSpeed_ += fallingAcceleratedSpeed * Time.fixedDeltaTime;
            Vector2 v1 = transform.TransformDirection(new Vector3(0, fallingAcceleratedSpeed_ * Time.fixedDeltaTime, 0));

            transform.position = (Vector2)transform.position + v + v1;
        }
        //返回
        else if (isReturn && r2d) {
            Vector2 result = Vector2.MoveTowards(transform.position, initPos, returnSpeed * Time.fixedDeltaTime);
            transform.position = result;

            // MoveTowards lands exactly on initPos once within reach, which ends the return.
            if(result == initPos) {
                isReturn = false;
            }
        }
    }

    public override void OnUpdate() {
        base.OnUpdate();

        if (!r2d) {
            return;
        }

        //如果正在返回或下落则不检查
        if(isFalling || isReturn) {
            return;
        }

        if (uc) {
            // Casts this unit's collider size up to 100 units along transform.up.
            RaycastHit2D[] rch2ds = Physics2D.BoxCastAll(transform.position, uc.GetSize(), 0, transform.up, 100f);
            RaycastHit2D rch2d = new RaycastHit2D();
            for (int i = 0; i < rch2ds.Length; i++) {
                // Read as (uc && own collider) || child of this transform, so hits on the block
                // itself are skipped.
                if (uc && rch2ds[i].transform == uc.transform || rch2ds[i].transform.IsChildOf(transform)) {
                    continue;
                }

                // Hits without a Unit component are accepted as they are; units must pass
                // TargetDetection.
                Unit u = rch2ds[i].transform.GetComponentInParent<Unit>();
                if (u) {
                    if (!TargetDetection(u)) {
                        continue;
                    }
                }

                rch2d = rch2ds[i];
                break;
            }

            // A default RaycastHit2D means nothing qualified.
            if (rch2d != new RaycastHit2D()) {
                KeyInputStart();
            }
        }
    }

    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci) {
        base.OnEnter_CollisionInfo(ci);

        if (ci.tcdv != Vector2.up) {
            return;
        }

        if (isFalling && TargetTypeManager.Detection(ci.unit.UD.targetType, "Obstacle")) {
           KeyInputEnd();
        }
    }

    public override void KeyInputStart() {
        base.KeyInputStart();

        // The body is non-kinematic while falling and made kinematic again for the return.
        r2d.isKinematic = false;

        isFalling = true;
        isReturn = false;

        // The growing part of the speed restarts at zero on each fall.
        fallingAcceleratedSpeed_ = 0;
    }

    public override void KeyInputEnd() {
        base.KeyInputEnd();

        r2d.isKinematic = true;

        isFalling = false;
        isReturn = true;
    }
}
