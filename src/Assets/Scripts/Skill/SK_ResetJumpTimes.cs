/*
 * Gives a player extra jumps. OnJump is called directly, or when a matching target enters and
 * collisionRun is set. It adjusts the jump count of the stored SK_PlayerControl through a
 * zero-delay timer, may hide this unit, and runs the configured actions. A hidden unit is shown
 * again when all players die.
 */
using UnityEngine;

[SkillInfo(Name = "跳跃重置次数", AffectTargetType = "Player")]
public class SK_ResetJumpTimes : Skill {
    [Info(Name = "重置跳跃次数为")]
    public int number;

    [Info(Name = "使用增加次数")]
    public bool useAddNumber;

    [Info(Name = "碰撞运行")]
    public bool collisionRun;

    [Info(Name = "跳跃结束后隐藏")]
    public bool jumpEndHide;

    [Info(Name = "使用动画")]
    public bool useAni = true;

    [Info(Name = "运行动作")]
    public ActionDataArray ada;

    private SK_PlayerControl pc;

    protected override void OnInit() {
        base.OnInit();

        // A trigger collider lets players pass through while still raising enter events.
        if(c2d){
            c2d.isTrigger = true;
        }

        unit.SetDepth(1);
    }

    public override void OnEnter_Unit(Unit targetUnit) {
        base.OnEnter_Unit(targetUnit);

        //碰撞运行
        if (collisionRun) {
            if (TargetDetection(targetUnit)) {
                SK_PlayerControl pc = (SK_PlayerControl)targetUnit.GetSkill(typeof(SK_PlayerControl));
                if(pc != null){
                    OnJump(pc);
                }
            }
        }
    }

    public override void OnAllPlayerDeath() {
        if (jumpEndHide) {
            unit.SetActive(true);
        }
    }

    public void OnJump(SK_PlayerControl pc) {
        this.pc = pc;
        if (pc != null) {
            //重置跳跃次数
            if (!useAddNumber) {
                // In reset mode the count is zeroed first and SetJumpCount then adds number,
                // leaving exactly number jumps used.
                pc.SetCurrentJumpCount(0);
            }

            // The count change runs from a timer with zero delay instead of inline; SetJumpCount
            // reads the pc stored above.
            Timer.Create(SetJumpCount, 0);

            //播放动画
            if (useAni) {
                XTween xt = XTween.Create(gameObject);
                // Scale curve over 0.3 seconds: 1, down to 0.8 at 60%, up to 1.1 at 80%, then back
                // to 1.
                xt.AddAnimationCurve("Scale", 0.3f,
                    new XTween.TV(0, 1f), new XTween.TV(0.6f, 0.8f), new XTween.TV(0.8f, 1.1f), new XTween.TV(1, 1f));
            }
        }
    }

    void SetJumpCount() {
        if (pc != null) {
            if (useAddNumber) {
                // Lowering the used count adds jumps: with 3 used and number 2, the count becomes
                // 1 and the text shows maxJumpCount minus 1 left.
                pc.SetCurrentJumpCount(pc.GetCurrentJumpCount() - number);
                UI_FloatingText ui_ft = UI_FloatingTextManager.CreateFloatingText("剩余跳跃：" + (pc.maxJumpCount - pc.GetCurrentJumpCount()), pc.unit.GetPos_Pivot(new Vector2(0, 1), true));
                ui_ft.SetMove(0, 1);
                ui_ft.Delete_I(2);
            }
            else {
                pc.SetCurrentJumpCount(pc.GetCurrentJumpCount() + number);
            }

            if (jumpEndHide) {
                unit.SetActive(false);
            }

            //运行动作
            if (ada != null) {
                // The trigger and this-unit slots are set only while the actions run and are
                // cleared after.
                Unit.triggerUnit = pc.unit;
                Unit.thisUnit = unit;
                ada.Run();
                Unit.triggerUnit = null;
                Unit.thisUnit = null;
            }
        }
    }
}
