/*
 * Physics unit that registers itself as pu after creation. It exposes adding a force and clearing
 * motion as trigger functions.
 */
using UnityEngine;

/// <summary>
/// 物理单位（可以施加力的运动单位）
/// </summary>
public class PhysicsUnit : MovingUnit
{
    protected override void OnCreateEnd()
    {
        base.OnCreateEnd();
        pu = this;
    }

    [FunctionInfoAttribute(Name = "添加力", Text = "为·添加力·，使用模式·")]
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
    {
        r2d.AddForce(force, mode);
    }

    [FunctionInfoAttribute(Name = "清除力", Text = "清除·的力")]
    public void ClearForce()
    {
        // This zeroes the linear velocity only; forces already applied this step are not removed.
        r2d.velocity = Vector2.zero;
    }
}
