/*
 * During init, marks the unit as a boundary wall. It creates default unit data if the unit has
 * none, then tags the unit as both wall and obstacle.
 */
using UnityEngine;

/// <summary>
/// 边界墙：关卡四周的墙壁
/// </summary>
[SkillInfo(Name = "边界墙")]
public class SK_Wall : Skill
{
    //墙在关卡的哪一边（右(1,0)、左(-1,0)、上(0,1)、下(0,-1)）
    public Vector2 dir;

    protected override void OnInit()
    {
        base.OnInit();
        if (unit.UD == null)
        {
            unit.UD = new UnitData();
            unit.UD.name = "边界墙";
        }
        //边界墙也是障碍物
        unit.UD.AddTargetType(Data.TT_WALL);
        unit.UD.AddTargetType(Data.TT_OBSTACLE);
    }
}
