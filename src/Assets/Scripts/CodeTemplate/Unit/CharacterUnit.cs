/*
 * Character unit that adds facing, run animation and interaction on top of the physics unit. After
 * creation it registers itself as cu. A horizontal move value flips the sprite against its default
 * direction and starts or stops the "Run" animation. When the interaction skill's key is pressed,
 * every unit it collides with gets OnUnitInteraction, with the static trigger and target units set
 * around each call.
 */
using UnityEngine;

/// <summary>
/// 角色单位（玩家操控的人物、怪物）
/// </summary>
public class CharacterUnit : PhysicsUnit
{
    //触发事件的角色单位
    public static CharacterUnit triggetCU;

    protected override void OnCreateEnd()
    {
        base.OnCreateEnd();
        // Set after the base setup, so cu refers to this unit once creation ends.
        cu = this;
    }

    /// <summary>
    /// 按移动值朝向移动方向并播放移动动作
    /// </summary>
    public void SetMoveValue(Vector2 value)
    {
        if (value.x != 0)
        {
            // Flips when the move and the default direction point opposite ways. Facing right (x
            // 1) and moving by -0.5 gives a negative product, so the sprite flips; facing left (x
            // -1) with -0.5 gives a positive product, so it does not.
            SetFlipX(value.x * GetDefDirection().x < 0);
            AddPlay("Run");
        }
        else
        {
            EndPlay("Run");
        }
    }

    Vector2 GetDefDirection()
    {
        //默认方向不是水平时按朝右处理
        Vector2 v = Tool.AngleToVector_New(GetDefDirectionAngle());
        // A direction whose x is under 0.5 in size, such as a straight-up one, is treated as
        // right.
        return Mathf.Abs(v.x) < 0.5f ? Vector2.right : v;
    }

    /// <summary>
    /// 把移动值恢复为玩家当前的方向输入（暂停、死亡时输入被清零）
    /// </summary>
    public void ReMoveValueToPlayerAxis()
    {
        if (player != null && player.GetPlayerInput() != null)
        {
            OnPlayerInputAxis(player.GetPlayerInput().GetAxis());
        }
    }

    /// <summary>
    /// 玩家按下交互键时，与碰撞到的单位交互（同SK_Interaction处理交互技能）
    /// </summary>
    public override void OnPlayerInput(ControlKey ck, int type)
    {
        base.OnPlayerInput(ck, type);
        SK_Interaction si = GetSkill(typeof(SK_Interaction)) as SK_Interaction;
        // Only a key-down of the interaction skill's key counts. It must come while the unit can
        // be controlled, has a collision component and the game is not paused.
        if (si == null || ck != si.interactionCK || type != (int)EventType.KeyDown || !canControl || uc == null || Time.timeScale == 0)
        {
            return;
        }
        Unit[] units = uc.GetAllCollisionUnit();
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != null)
            {
                // The static trigger and target units are set before each call so the interaction
                // handler can read them. They are cleared after the loop so they do not leak into
                // later events.
                Unit.triggerUnit = units[i];
                Unit.targetUnit = this;
                units[i].OnUnitInteraction(this);
            }
        }
        Unit.triggerUnit = null;
        Unit.targetUnit = null;
    }
}
