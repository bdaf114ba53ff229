/*
 * Records a respawn point, either through interaction or when a unit of type CSTT enters the
 * trigger. Both paths set interactionTarget and saveUnit, call OnRun, then clear
 * interactionTarget. OnRun refuses while the item-using unit is airborne or the Save resource is
 * at its cap. Otherwise it stores the spawn level, position and this skill on all players, or in
 * competitive mode only on the interacting player, and shows feedback. The Save counter, the
 * auto-clear flag and the game save are changed only on this point's first success.
 */
using UnityEngine;

[SkillInfo(Name = "保存复活点")]
public class SK_SaveSpawnPoint : InteractiveSkill, IPointing {
    [Info(Name = "碰撞保存目标类型")]
    public string CSTT;    

    [Info(Name = "下一个存档点")]
    public Unit nextSaveSpawnPoint;
    /// <summary>
    /// Filled in OnStart from the skill on nextSaveSpawnPoint, if that unit has one.
    /// </summary>
    public SK_SaveSpawnPoint nextSaveSpawnPointSkill;

    [Info(Name = "保存结束图标", SetType = typeof(Sprite))]
    public string saveEndIcon = "Savepoint";

    [Info(Name = "使用玩家位置")]
    public bool usePlayerPos;

    //是否保存过
    private bool isSaveEnd;

    private Unit interactionTarget;
    /// <summary>
    /// Unit whose position becomes the spawn point; null makes OnRun fall back to this unit.
    /// </summary>
    private Unit saveUnit;

    public void OnPointing(Unit target) {
        nextSaveSpawnPoint = target;
    }

    public override void OnEnter_Unit(Unit targetUnit) {
        base.OnEnter_Unit(targetUnit);

        if (CSTT != null) {
            if (TargetDetection(targetUnit, CSTT)) {
                // An entering unit is credited to its associated unit when it has one.
                interactionTarget = targetUnit.GetAssUnit() != null ? targetUnit.GetAssUnit() : targetUnit;
                SetSaveUnit(targetUnit);
                OnRun();
                interactionTarget = null;
            }
        }
    }

    protected override void OnStart() {
        base.OnStart();

        if(nextSaveSpawnPoint != null) {
            nextSaveSpawnPointSkill = (SK_SaveSpawnPoint)nextSaveSpawnPoint.GetSkill(typeof(SK_SaveSpawnPoint));
        }
    }

    protected override void OnInit() {
        base.OnInit();

        if(c2d){
            c2d.isTrigger = true;
        }
    }

    public override void OnInteraction(Unit target) {
        base.OnInteraction(target);

        interactionTarget = target;
        SetSaveUnit(target);
        OnRun();
        interactionTarget = null;
    }

    void SetSaveUnit(Unit target) {
        // With usePlayerPos the spawn point is the player's position, again preferring the
        // associated unit; otherwise the save point's own position is used.
        if (usePlayerPos) {
            if (target.GetAssUnit() != null) {
                saveUnit = target.GetAssUnit();
            }
            else {
                saveUnit = target;
            }
        }else {
            saveUnit = null;
        }
    }

    public override void OnRun() {
        //保存检查点
        if(saveUnit == null) {
            saveUnit = unit;
        }

        // Both refusals show a red message, drop the prompt text and report failure through
        // isRunSuccess.
        if (SK_ItemControl.useItemUnit != null) {
            if (!SK_ItemControl.useItemUnit.IsCollisionDown()) {
                UI_FloatingText ft = UI_FloatingTextManager.CreateFloatingText("不能在空中使用！", saveUnit.GetPos_Pivot(new Vector2(0, 1), true));
                ft.SetColor(Color.red);
                ft.SetMove(0, 0.125f);
                ft.Delete_I(2);

                DeletePromptText();
                isRunSuccess = false;

                return;
            }
        }

        GameResourceData grd = GameResourceManager.GetResourceData("Save");
        if (grd != null) {
            // A negative maxValue means no cap; with maxValue 3 and value 3 the save is refused.
            if (grd.maxValue >= 0 && grd.value >= grd.maxValue) {
                UI_FloatingText ft = UI_FloatingTextManager.CreateFloatingText("超过最大保存上限！", saveUnit.GetPos_Pivot(new Vector2(0, 1), true));
                ft.SetColor(Color.red);
                ft.SetMove(0, 0.125f);
                ft.Delete_I(2);

                DeletePromptText();
                isRunSuccess = false;

                return;
            }

            if (!isSaveEnd) {
                GameResourceManager.SetResource(grd, grd.value + 1);
            }
        }

        //如果不是竞技模式则给客户端内的所有玩家保存更新
        if(Game.GetInstance().gameMode != GameMode.Competitive) {
            PlayerGroup pg = PlayerGroup.GetAllPlayer();
            for(int i=0;i< pg.list.Count; i++) {
                pg.list[i].SetSpawnLevel(LevelManager.CurrentLevel);
                pg.list[i].SetSpawnPoint(saveUnit.GetPos());
                pg.list[i].SetSpawnPointSkill(this);
            }
        }
        //否则只保存当前玩家的存档
        else {
            if(interactionTarget != null) {
                Player player = interactionTarget.GetPlayer();
                if(player != null) {
                    player.SetSpawnLevel(LevelManager.CurrentLevel);
                    player.SetSpawnPoint(saveUnit.GetPos());
                    player.SetSpawnPointSkill(this);
                }
            }
        }
        DeletePromptText();

        UI_FloatingText ft_ = UI_FloatingTextManager.CreateFloatingText("已记录重生点！", saveUnit.GetPos_Pivot(new Vector2(0, 1), true));
        ft_.SetColor(Color.yellow);
        ft_.SetMove(0, 0.125f);
        ft_.Delete_I(2);

        // Later visits still move the spawn point but do not write the game save again.
        if (!isSaveEnd) {
            GameData.GetInstance().Gad.autoClear = false;
            Game.GetInstance().SaveGame();
        }
        isSaveEnd = true;
        // The icon is swapped to saveEndIcon on every successful save.
        unit.SetSprite(SpriteManager.GetSprite(saveEndIcon, false), true);

        MusicManager.CreateSound(MusicManager.Get("Save"), false);
    }

    public override string GetPromptText() {
        return "@按下 [<O>] 键记录重生点";
    }
}
