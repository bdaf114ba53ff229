/*
 * Adds a Rigidbody2D with rotation frozen and zero drag to a GameObject, and routes position,
 * velocity and force calls to it.
 */
using UnityEngine;

public class UnitRigidbody : MonoBehaviour
{
    private Rigidbody2D r2d;

    /// <summary>
    /// r2d is only set here, so components made any other way have no body to drive.
    /// </summary>
    public static UnitRigidbody Create(GameObject obj) {
        UnitRigidbody urb = obj.AddComponent<UnitRigidbody>();
        urb.r2d = obj.AddComponent<Rigidbody2D>();
        urb.r2d.freezeRotation = true;
        urb.r2d.drag = 0;
        return urb;
    }

    public void Move(Vector2 v) {
        r2d.MovePosition(v);
    }

    public void SetVelocity(Vector2 v) {
        r2d.velocity = v;
    }

    public Vector2 GetVelocity() {
        return r2d.velocity;
    }

    public void AddForce(Vector2 force) {
        r2d.AddForce(force);
    }
}
