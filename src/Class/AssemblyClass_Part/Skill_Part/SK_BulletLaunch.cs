/*
 * Spawns a bullet unit from the unit that triggered the skill. The bullet's UnitData is looked up
 * once and cached. The bullet is placed at a pivot offset mirrored by the shooter's facing,
 * rotated, tied to the shooter and sent moving at unitMoveSpeed along the facing direction, with
 * an optional timed deletion and a bullet sound.
 */
using static Data;
using UnityEngine;

/// <summary>
/// 技能_发射子弹(物品技能)
/// </summary>
[SkillInfo(Name = "发射子弹(物品技能)")]
public class SK_BulletLaunch : Skill
{
    private UnitData unitData_;
    /// <summary>
    /// 发射延时
    /// </summary>
    [Info(Name = "发射延时")]
    public float launchDelay;
    public float launchDelay_;
    /// <summary>
    /// 单位类型
    /// </summary>
    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitData = "PlayerBullet";
    /// <summary>
    /// 发射中心偏移
    /// </summary>
    [Info(Name = "发射中心偏移")]
    public Vector2 launchPivotOffset = new Vector2(1, -0.25f);
    /// <summary>
    /// 发射角度偏移
    /// </summary>
    [Info(Name = "发射角度偏移")]
    public float launchAngleOffset = 90;
    /// <summary>
    /// 单位角度偏移
    /// </summary>
    [Info(Name = "单位角度偏移")]
    public float unitAngleOffset = 0;
    /// <summary>
    /// 单位移动速度
    /// </summary>
    [Info(Name = "单位移动速度")]
    public float unitMoveSpeed = 8;
    /// <summary>
    /// 子弹最大存在时间
    /// </summary>
    [Info(Name = "子弹最大存在时间")]
    public float unitET = -1;
    /// <summary>
    /// 当技能被运行时
    /// </summary>
    public override void OnRun()
    {
        base.OnRun();
        Unit unit = Unit.triggerUnit;
        if (unit != null) {
            // Cached after the first successful lookup, so changes to the unitData string have no
            // effect once a bullet has been created.
            if (unitData_ == null) {
                unitData_ = GameData.GetInstance().uda.GetUnitData(this.unitData);
            }
            if (unitData_ != null) {
                // Only the x offset is mirrored: facing left (x = -1) turns the default (1, -0.25)
                // into (-1, -0.25).
                Vector2 pos = unit.GetPos_Pivot(new Vector2(launchPivotOffset.x * unit.GetDirection().x, launchPivotOffset.y));
                Unit newUnit = Unit.Create(unitData_, pos);
                newUnit.SetAssUnit(unit);
                newUnit.SetDepth(unit.GetDepth() + 0.01f);
                // The sum is flipped by facing: shooter rotation 0 with the default offsets 90 and
                // 0, facing left, gives (0 + 90 + 0) * -1 = -90.
                newUnit.SetRotate((unit.GetRotate() + launchAngleOffset + unitAngleOffset) * unit.GetDirection().x);
                newUnit.LastsMove_SpeedDir(unitMoveSpeed, pos + unit.GetDirection(), 0);
                // The default -1, or any value up to 0, leaves the bullet without a timed
                // deletion.
                if (unitET > 0) {
                    newUnit.Delete_I(unitET);
                }
                MusicManager.CreateSound(MusicManager.Get("IW_Bullet"));
            }
        }
    }
}
