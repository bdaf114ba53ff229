/*
 * Defines a trigger region that changes a player's physics while inside. On entry it can replace
 * the gravity scale, damp velocity and scale move and jump speeds, then registers itself under the
 * "SK_CJR" unit value. On exit, only the registered region restores speeds and removes the value,
 * and every exit sets the remaining jump count.
 */
using UnityEngine;

[SkillInfo(Name = "跳跃区域")]
public class SK_JumpRegion : Skill
{
    /// <summary>
    /// A value of 0 leaves gravity unchanged rather than disabling it.
    /// </summary>
    [Info(Name = "区域内重力比例")]
    public float gravityScale = 0;
    [Info(Name = "使用进入时跳跃次数")]
    public bool useEnterJumpCount = false;//是否进入时候跳跃次数
    int enterJumpCount;

    [Info(Name = "区域内玩家控制速度比例")]
    public Vector2 pcs = Vector2.zero;//人物控制速度比例

    /// <summary>
    /// Each component is the fraction of velocity removed on entry: 0.5 halves that axis and 1
    /// stops it.
    /// </summary>
    [Info(Name = "进入时降低速度比例")]
    public Vector2 ervs = Vector2.zero;//进入的时候降低速度比例



    [Info(Name = "离开时跳跃次数")]
    public int exitJumpCount = 2;//离开的时候跳跃次数

    public void OnJump(SK_PlayerControl pc)
    {
        if (pc != null)
        {
            pc.SetCurrentJumpCount(1);
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        var pc = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
        if (pc != null)
        {
            this.enterJumpCount = pc.GetCurrentJumpCount();

            // ReAllSpeed runs before the new scaling is applied, so the multipliers act on the
            // values it restores.
            if (this.gravityScale != 0 || this.pcs != Vector2.zero) pc.ReAllSpeed();
            if (this.gravityScale != 0)
            {
                pc.r2d.gravityScale = this.gravityScale;
            }

            if (this.ervs != Vector2.zero)
            {
                pc.r2d.velocity = new Vector2((1 - this.ervs.x) * pc.r2d.velocity.x,
                    (1 - this.ervs.y) * pc.r2d.velocity.y);
            }
            if (this.pcs != Vector2.zero)
            {
                pc.moveSpeed *= this.pcs.x;
                pc.jumpSpeed *= this.pcs.y;
                pc.jumpSpeed2 *= this.pcs.y;
            }

            // The region registers itself only when it changed something, so a region with no
            // effects never claims the player.
            if (this.ervs != Vector2.zero || this.pcs != Vector2.zero || this.gravityScale != 0)
                pc.unit.AddValue("SK_CJR", this);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        var pc = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
        if (pc != null)
        {
            var sk = targetUnit.GetValue<SK_JumpRegion>("SK_CJR");
            // Only the region stored under "SK_CJR" restores speeds. A region that was overwritten
            // by an overlapping one just sets the jump count.
            if (sk != null && sk == this)
            {
                if (this.useEnterJumpCount)
                {
                    pc.SetCurrentJumpCount(this.enterJumpCount);
                }
                else
                {
                    // This leaves exitJumpCount jumps available, counting up from the current
                    // count: with maxJumpCount 3 and exitJumpCount 2, the current count becomes 1.
                    pc.SetCurrentJumpCount(pc.maxJumpCount - this.exitJumpCount);
                }

                if (this.gravityScale != 0 || this.pcs != Vector2.zero) pc.ReAllSpeed();

                targetUnit.RemoveValue("SK_CJR");
            }
            else
            {
                pc.SetCurrentJumpCount(pc.maxJumpCount - this.exitJumpCount);
            }
        }
    }
}
