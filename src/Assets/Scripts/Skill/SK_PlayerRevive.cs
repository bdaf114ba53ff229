/*
 * Handles a player unit's death and revival. On death it shows effects, a death marker and an info
 * line, and may start an auto-revive timer. Pressing the revive key, or that timer firing, either
 * reloads the whole game or calls unit.Revive, whose OnRevive moves the player to its saved spawn
 * level and point. The isRevive flag brackets unit.Revive so that a death event raised during it
 * does not restart the timer. The ti and USK_Deathblow fields are created on the first death and
 * reused after that.
 */
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "玩家重生")]
public class SK_PlayerRevive : Skill {
    [Info(Name = "重生按键")]
    public ControlKey reviveCK = ControlKey.Revive;

    private bool isRevive;
    private Timer autoReviveTimer;

    protected override void SetControlKey() {
        base.SetControlKey();

        AddControlKey(reviveCK);
    }

    /// <summary>
    /// Reached both from the revive key and from the auto-revive timer, so both paths go through
    /// the same checks.
    /// </summary>
    public override void KeyInputStart_IgnoreCondition() {
        //忽略暂停时不能按下
        if (unit.IsPause() && !unit.IsDeath()) {
            return;
        }

        base.KeyInputStart_IgnoreCondition();

        //检查重玩游戏
        if (GameData.GetInstance().Gatd.deathReload) {
            //如果是联机模式的话
            if (PlayerManager.GetPlayerCount() > 1 && Game.deathPlayerCount + 1 < PlayerManager.GetPlayerCount()) {
                UI_InfoPanel.AddInfo("只有所有玩家死亡才能重新开始");
                return;
            }
            //检查区域是否有多个玩家
            PlayerGroup pg = PlayerGroup.GetAllPlayer();
            // Refuses if any living unit in any player group is not this unit.
            for (int i = 0; i < pg.list.Count; i++) {
                List<Unit> list = pg.list[i].uc.list;
                for (int j = 0; j < list.Count; j++) {
                    if (list[j].GetState(UnitStateType.Death) == null) {
                        if (this.unit != list[j]) {
                            UI_InfoPanel.AddInfo("只有最后存活的玩家才能重新开始");
                            return;
                        }
                    }
                }
            }
        }

        // A reload applies when the level uses the global setting and deathReload is on, or when
        // the level is set to DeathReload. Only the local player reloads; other players fall
        // through to a normal revive.
        if ((Level.GetCurrentLevel().ld.lm == LevelData.LoadMode.UseGlobal && GameData.GetInstance().Gatd.deathReload)
            || Level.GetCurrentLevel().ld.lm == LevelData.LoadMode.DeathReload) {
            if (player.IsLocalPlayer) {
                GameResourceManager.AddResource("Death", 1);

                Game.ReGame();

                return;
            }
        }

        isRevive = true;
        unit.Revive();
        isRevive = false;

        // A revive cancels any pending auto-revive.
        if (autoReviveTimer != null) {
            autoReviveTimer.Delete();
            autoReviveTimer = null;
        }
    }

    protected override void OnInit() {
        base.OnInit();

        unit.dm = Unit.DeathMode.None;

        canSetEnabled = false;
    }

    public override void OnDeath() {
        // A connected local player reports the death to the network game and gets no auto-revive
        // timer from this branch.
        if (player.IsLocalPlayer && NetManager.GetInstance().IsConnect()) {
            NetGame.GetInstance().OnPlayerDeath(); 
        }
        //如果不是刚因为重生后死亡而触发的死亡事件则开始重生倒计时
        else if (!isRevive) {
            // An autoReviveTime of zero or less disables auto revive. An existing timer is reset
            // to the full time rather than duplicated.
            if (ExtendedSetInfoData.GetInstance().autoReviveTime > 0) {
                if (autoReviveTimer == null) {
                    autoReviveTimer = Timer.Create(KeyInputStart_IgnoreCondition,
                            ExtendedSetInfoData.GetInstance().autoReviveTime);

                    autoReviveTimer.isLateUpdate = true;
                }
                else {
                    autoReviveTimer.SetRemainingTime(ExtendedSetInfoData.GetInstance().autoReviveTime);
                }
            }
        }

        // triggerPlayer is set only around the effect and marker creation and is cleared right
        // after.
        Player.triggerPlayer = unit.GetPlayer();

        PrefabManager.CreatePrefab("SE_Death", transform.position, 3f);

        GameResourceManager.AddResource("Death", 1);

        // The red x marker is created once; on later deaths it is moved to the new position and
        // the current level.
        if (USK_Deathblow == null) {
            USK_Deathblow = UI_FloatingTextManager.CreateFloatingText("x", transform.position);
            USK_Deathblow.SetFontSize(20);
            USK_Deathblow.SetPivot(new Vector2(0.5f, 0.5f));
            USK_Deathblow.SetColor(Color.red);
        }
        else {
            USK_Deathblow.SetPos(transform.position);
            USK_Deathblow.SetLevel(LevelManager.CurrentLevel);
        }

        Player.triggerPlayer = null;

        //更新被触发的玩家状态
        TextData.player = unit.GetPlayer();
        //更新死亡信息提示
        if (!ti) {
            ti = UI_InfoPanel.AddInfo("@<color=blue>[" + TextData.player.GetPlayerName() + "]</color> <Death>", 60);
        }
        else {
            ti.Set("@<Death>", 60);
        }
    }

    UI_InfoPanel.UI_TextInfo ti;
    UI_FloatingText USK_Deathblow;

    public override void OnRevive() {
        // Nothing happens once the game-over flag is set.
        if (UI_Over.isOver) {
            return;
        }

        //更新被触发的玩家
        Player.triggerPlayer = player;

        Unit.triggerUnit = unit;

        if (player.IsLocalPlayer && NetManager.GetInstance().IsConnect()) {
            NetGame.GetInstance().OnPlayerRevive();
        }

        Level level = unit.GetPlayer().GetSpawnLevel();
        //检查关卡切换
        if (level != LevelManager.CurrentLevel) {
            LevelManager.SelectLevel(level);
        }
        //把玩家传送到存档点
        transform.position = unit.GetPlayer().GetSpawnPoint();
        //检查unit关卡切换
        if (level != unit.Level) {
            unit.SetLevel(level);
            //更新摄像机缩放并复位摄像机
            GameCamera.GetInstance().clt.Set(false);
        }

        //移除死亡信息提示
        if (ti) {
            ti.Remove(false);
            ti = null;
        }

        Game.SendPlayerReEvent();
    }
}
