/*
 * Pressure button. A target unit landing on it from above, a run of the skill, or a saved pressed
 * state at start calls RunButton. RunButton swaps the unit to the replaceType data, gives score
 * and a sound when a unit pressed it, runs the press actions (or kills the target when there are
 * none) and records the pressed state. When re-activation is allowed, OnUpdate counts down once
 * nothing touches the swapped button, then restores the original data and runs the release
 * actions.
 */
using UnityEngine;
using static Data;

/// <summary>
/// 技能_按扭
/// </summary>
[SkillInfo(Name = "按钮", AffectTargetType = "Player", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_Button : Skill, IPointing {
    private float reActivationTime_;
    private bool isActivation;
    /// <summary>
    /// Unit data captured at init; a differing current value is how OnUpdate knows the button is in
    /// its pressed form.
    /// </summary>
    private UnitData initUD;
    [Info(Name = "目标单位")]
    public Unit target;
    [Info(Name = "踩下时动作")]
    public ActionDataArray ada;
    [Info(Name = "弹起时动作")]
    public ActionDataArray rada;
    [Info(Name = "保存状态")]
    public bool saveState = true;
    [Info(Name = "可重复激活")]
    public bool canReActivation;
    [Info(Name = "弹起最小时间")]
    public float reActivationTime = 0.5f;
    [Info(Name = "触发后替换类型", SetType = typeof(UnitData))]
    public string replaceType = "Button_Destroy_P";

    public void OnPointing(Unit target)
    {
        this.target = target;
    }
    protected override void OnStart()
    {
        base.OnStart();
        if (GameWorld.IsWorldMode || saveState) {
            // Restoring a saved press passes no trigger unit, so no score or sound is given.
            if (unit.GetArchiveData<bool>(GetType().Name)) {
                RunButton(null);
            }
        }
    }
    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        // While pressed, further contacts are ignored until the release countdown resets the
        // button.
        if (isActivation) {
            return;
        }
        base.OnEnter_CollisionInfo(ci);
        if (TargetDetection(ci.unit)) {
            //不能改为cdv = * 的颠倒引力判断
            if (ci.tcdv == Vector2.up) {
                RunButton(ci.unit);
            }
        }
    }
    protected override void OnInit()
    {
        base.OnInit();
        initUD = unit.UD;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (unit.GetUnitData() != initUD) {
            // The countdown only advances while no unit touches the button, so standing on it
            // holds it down; if replaceType is not found, the data never changes and this branch
            // never runs.
            if (uc && uc.GetCollisionUnitCount() <= 0 && reActivationTime_ > 0) {
                reActivationTime_ -= Time.deltaTime;
                if (reActivationTime_ <= 0) {
                    reActivationTime_ = 0;
                    unit.SetUnitData(initUD);
                    isActivation = false;
                    if (rada != null) {
                        rada.Run(null);
                    }
                }
            }
        }
    }
    public override void OnRun()
    {
        base.OnRun();
        if (Unit.triggerUnit) {
            RunButton(Unit.triggerUnit);
        }
        else {
            RunButton(null);
        }
    }
    private void RunButton(Unit triggerUnit)
    {
        IsReLoadSkill = true;
        UnitData ud = GameData.GetInstance().uda.GetUnitData(replaceType);
        if (ud != null) {
            unit.SetUnitData(ud);
        }
        if (triggerUnit && triggerUnit.GetPlayer()) {
            triggerUnit.GetPlayer().AddScore(100);
        }
        isActivation = true;
        if (triggerUnit != null) {
            MusicManager.CreateSound(MusicManager.Get("Button"));
        }
        if (canReActivation) {
            reActivationTime_ = reActivationTime;
        }
        if (ada != null) {
            // The press actions run with the pointed target, the trigger unit and this button's
            // unit placed in Unit's static slots.
            Unit.targetUnit = target;
            Unit.triggerUnit = triggerUnit;
            Unit.thisUnit = unit;
            ada.Run(null);
            if (GameWorld.IsWorldMode || saveState) {
                unit.AddArchiveData(GetType().Name, true);
            }
            return;
        }
        else {
            // Without press actions, pressing kills the pointed target, if there is one.
            if (target) {
                target.Kill();
            }
        }
        if (GameWorld.IsWorldMode || saveState) {
            unit.AddArchiveData(GetType().Name, true);
        }
    }
}
