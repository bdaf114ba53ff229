/*
 * Adds a Rigidbody2D with frozen rotation when the unit wakes. After creation it applies the body
 * type and gravity scale from the unit's rigidbody data.
 */
using UnityEngine;

/// <summary>
/// 运动单位（带刚体的单位）
/// </summary>
public class MovingUnit : Unit
{
    public Rigidbody2D r2d;

    protected override void OnAwake()
    {
        base.OnAwake();
        r2d = gameObject.AddComponent<Rigidbody2D>();
        r2d.freezeRotation = true;
    }

    protected override void OnCreateEnd()
    {
        base.OnCreateEnd();
        //刚体数据
        if (UD.rigidbodyData.type != RigidbodyType2D.Dynamic)
        {
            r2d.bodyType = UD.rigidbodyData.type;
        }
        r2d.gravityScale = (float)UD.rigidbodyData.gravity;
    }
}
