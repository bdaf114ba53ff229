/*
 * Base for behaviours attached to a unit. SetUnit binds the skill to a unit, caches its collider,
 * sprite and rigidbody and runs OnInit. It then subscribes the skill's relays and hooks to the
 * unit's update, motion, interaction, death and revive events and to game-wide events. Unit
 * updates reach OnUpdate and OnFixedUpdate only while the component is enabled, and SetEnabled
 * lets a paused unit switch that off unless canSetEnabled is false. Detach, reached through
 * SetUnit(null) or OnDestroy, unsubscribes everything and calls OnSkillDestroy. The static
 * isRunSuccess and relatedItemData are shared by all skills for the run in progress.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能（挂在单位身上，由单位的更新、碰撞器和输入调用各个钩子）
/// </summary>
public class Skill : MonoBehaviour
{
    //当前技能运行是否成功（物品使用技能时读取）
    public static bool isRunSuccess = true;
    //当前运行技能的关联物品
    public static ItemData relatedItemData;

    public Unit unit;
    public SkillData sd;
    public UnitCollider uc;
    public Collider2D c2d;
    public Rigidbody2D r2d;
    public UnitSprite us;
    //能否被单位暂停时禁用
    public bool canSetEnabled = true;

    private bool isReLoadSkill;
    /// <summary>
    /// 技能改变了单位，关卡重置时需要重新创建单位
    /// </summary>
    public bool IsReLoadSkill
    {
        get { return isReLoadSkill; }
        set { isReLoadSkill = value; }
    }

    public Level level
    {
        // Unity's bool conversion makes a destroyed unit count as missing, so level is null in
        // that case too.
        get { return unit ? unit.Level : null; }
    }

    public Player player
    {
        get { return unit ? unit.GetPlayer() : null; }
    }

    /// <summary>
    /// Keys registered by SetControlKey; the list is cleared and rebuilt each time SetUnit_Base
    /// runs, so rebinding does not keep the old unit's keys.
    /// </summary>
    List<ControlKey> controlKeyList = new List<ControlKey>();
    bool isStart;

    public static Skill GetSkill(Unit unit, SkillData sd)
    {
        if (unit == null || sd == null)
        {
            return null;
        }
        return unit.TGetSkill(sd);
    }

    /// <summary>
    /// 设置技能所属单位（为空时移除技能）
    /// </summary>
    public void SetUnit(Unit unit)
    {
        if (unit == null)
        {
            Detach();
            // Destroy is deferred to the end of the frame, so OnDestroy later calls Detach again;
            // that call returns at once because unit was already cleared.
            Destroy(this);
            return;
        }
        SetUnit_Base(unit);
        //初始化时技能可能已经被移除
        if (this.unit == null)
        {
            return;
        }
        AddUnitEvent();
        AddEvent();
    }

    /// <summary>
    /// 只设置单位与组件并初始化，不接入单位的事件（物品的关联技能使用）
    /// </summary>
    public void SetUnit_Base(Unit unit)
    {
        this.unit = unit;
        uc = unit.uc;
        us = unit.us;
        c2d = uc ? uc.c2d : null;
        r2d = unit.GetComponent<Rigidbody2D>();
        controlKeyList.Clear();
        SetControlKey();
        OnInit();
    }

    /// <summary>
    /// 离开单位：不再接收单位和游戏的事件
    /// </summary>
    void Detach()
    {
        // The cast compares the reference itself and bypasses Unity's destroyed-object check, so
        // events are still removed from a unit that was destroyed; clearing unit last makes repeat
        // calls do nothing.
        if ((object)unit == null)
        {
            return;
        }
        RemoveUnitEvent();
        RemoveEvent();
        OnSkillDestroy();
        unit = null;
    }

    void OnDestroy()
    {
        Detach();
    }

    void AddUnitEvent()
    {
        unit.E_Update += UnitUpdate;
        unit.E_FixedUpdate += UnitFixedUpdate;
        unit.E_AxisMotion_IgnoreCondition += AxisMotion_IgnoreCondition;
        unit.E_UnitInteraction += OnUnitInteraction;
        unit.AddUnitEventCallback(UnitEvent.Death, OnDeath);
        unit.AddUnitEventCallback(UnitEvent.Revive, OnRevive);
    }

    void RemoveUnitEvent()
    {
        unit.E_Update -= UnitUpdate;
        unit.E_FixedUpdate -= UnitFixedUpdate;
        unit.E_AxisMotion_IgnoreCondition -= AxisMotion_IgnoreCondition;
        unit.E_UnitInteraction -= OnUnitInteraction;
        unit.RemoveUnitEventCallback(UnitEvent.Death, OnDeath);
        unit.RemoveUnitEventCallback(UnitEvent.Revive, OnRevive);
    }

    void UnitUpdate()
    {
        // The unit raises these events itself, so disabling the component would not stop them;
        // this check is what makes SetEnabled(false) silence OnUpdate.
        if (enabled)
        {
            OnUpdate();
        }
    }

    void UnitFixedUpdate()
    {
        if (enabled)
        {
            OnFixedUpdate();
        }
    }

    /// <summary>
    /// Public so it can run before Unity calls it; isStart limits it to one run, and a skill with
    /// no unit waits for a later call. unit is checked again because OnStart can clear it.
    /// </summary>
    public void Start()
    {
        if (isStart || unit == null)
        {
            return;
        }
        isStart = true;
        OnStart();
        if (unit != null)
        {
            OnStart_();
        }
    }

    /// <summary>
    /// 单位暂停或恢复时
    /// </summary>
    public void SetEnabled(bool be)
    {
        if (canSetEnabled)
        {
            enabled = be;
        }
    }

    /// <summary>
    /// 运行技能（物品、触发器使用）
    /// </summary>
    public void Run()
    {
        // Reset before the hook so an OnRun override signals failure by setting it to false, and a
        // value left by an earlier run cannot leak into this one.
        isRunSuccess = true;
        OnRun();
    }

    #region 控制键
    public void AddControlKey(ControlKey ck)
    {
        // Duplicates are ignored, so each key appears at most once.
        if (!controlKeyList.Contains(ck))
        {
            controlKeyList.Add(ck);
        }
    }

    public bool ControlKeyDetection(ControlKey ck)
    {
        return controlKeyList.Contains(ck);
    }

    protected virtual void SetControlKey()
    {
    }
    #endregion

    /// <summary>
    /// 目标检测，目标类型为空时使用技能数据的作用目标类型
    /// </summary>
    public bool TargetDetection(Unit target, string targetType = null)
    {
        // Example: with no explicit type and sd.affectTargetType "Player", the unit's own target
        // type is compared through TargetTypeManager; an empty type, or a null type with no sd,
        // accepts any unit that has UD.
        if (target == null || target.UD == null)
        {
            return false;
        }
        if (targetType == null && sd != null)
        {
            targetType = sd.affectTargetType;
        }
        if (string.IsNullOrEmpty(targetType))
        {
            return true;
        }
        return TargetTypeManager.Detection(target.UD.targetType, targetType);
    }

    #region 钩子
    protected virtual void OnInit()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnStart_()
    {
    }

    protected virtual void AddEvent()
    {
        // Overrides that add their own subscriptions should call base here and in RemoveEvent so
        // the game events stay paired; Detach removes them through RemoveEvent.
        Game.E_AllPlayerDeath += OnAllPlayerDeath;
        Game.E_FirstPlayerRevive += OnReGame;
    }

    protected virtual void RemoveEvent()
    {
        Game.E_AllPlayerDeath -= OnAllPlayerDeath;
        Game.E_FirstPlayerRevive -= OnReGame;
    }

    protected virtual void OnSkillDestroy()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnFixedUpdate()
    {
    }

    public virtual void OnRun()
    {
    }

    public virtual void OnDeath()
    {
    }

    public virtual void OnRevive()
    {
    }

    public virtual void OnReGame()
    {
    }

    public virtual void OnAllPlayerDeath()
    {
    }

    public virtual void OnEnter_Unit(Unit targetUnit)
    {
    }

    public virtual void OnExit_Unit(Unit targetUnit)
    {
    }

    public virtual void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
    }

    public virtual void OnStay_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
    }

    public virtual void OnExit_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
    }

    /// <summary>
    /// 玩家按下交互键与本单位交互时
    /// </summary>
    public virtual void OnUnitInteraction(Unit target)
    {
    }

    public virtual void AxisMotion_IgnoreCondition(Vector2 axis)
    {
    }

    public virtual void KeyInputStart()
    {
    }

    public virtual void KeyInput()
    {
    }

    public virtual void KeyInputEnd()
    {
    }

    public virtual void KeyInputStart_IgnoreCondition()
    {
    }

    public virtual void KeyInput_IgnoreCondition()
    {
    }

    public virtual void KeyInputEnd_IgnoreCondition()
    {
    }
    #endregion
}
