/*
 * Resets the part of the level that this unit's collider covers when a player dies inside it. On a
 * player death event it checks whether Unit.triggerUnit is among the overlapping units. It then
 * either recreates those units or, with reGame, flags a full game reload that runs on the next
 * player revive.
 */
using UnityEngine;

[SkillInfo(Name = "重置区域")]
public class SK_ResetArea : Skill {
    [Info(Name = "重置全部单位")]
    public bool reAll;
    [Info(Name = "重新加载游戏")]
    public bool reGame;

    //是否重新加载游戏
    private bool reLoadGame;

    protected override void AddEvent() {
        base.AddEvent();

        Game.E_PlayerRevive += OnPlayerRevive;
        Game.E_PlayerDeath += OnPlayerDeath;
    }

    protected override void RemoveEvent() {
        base.RemoveEvent();

        Game.E_PlayerRevive -= OnPlayerRevive;
        Game.E_PlayerDeath -= OnPlayerDeath;
    }


    /// <summary>
    /// 玩家重生后
    /// </summary>
    private void OnPlayerRevive() {
        if (reLoadGame) {
            Game.ReGame();
        }
    }
    /// <summary>
    /// 玩家死亡后
    /// </summary>
    private void OnPlayerDeath() {
        if (uc != null) {
            Unit[] units = uc.CheckAllCollisionUnit();
            
            for (int i = 0; i < units.Length; i++) {
                // Only the first match matters; the loop stops after handling it.
                if(units[i] == Unit.triggerUnit) {
                    if (reGame) {
                        reLoadGame = true;
                    }
                    else {
                        LevelManager.CurrentLevel.ReCreateUnit(units, reAll);
                    }

                    break;
                }
            }
        }
    }
}
