/*
 * Trigger actions that create, scale, place, rotate, move, kill and delete units. Each setter
 * returns early on a null or destroyed unit, using Unity's bool test, and edits the unit's
 * transform in place. Movement goes through an XTween added to the unit's GameObject. When the
 * tween ends, it calls EventManager's move-end handler and can then delete the unit. CreateAndMove
 * chains Create into Unit_Move, so a null UnitData makes the whole action do nothing.
 */
using System;
using UnityEngine;

[Info(Name = "单位")]
public class UnitFunction : FunctionRoot_Action
{
    [FunctionInfo(Name = "创建单位", Text = "创建一个·在·", Explain = "在场景中创建出一个物体")]
    public static Unit Create(UnitData unitData, Vector2 pos)
    {
        // A null UnitData yields a null unit, which every setter and Unit_Move then ignore.
        if (unitData == null)
        {
            return null;
        }
        Unit unit = Unit.Create(unitData, pos, null);
        return unit;
    }

    [FunctionInfo(Name = "创建单位并且移动", Text = "创建一个·在·，并且移动到·，完成所需·秒，开始时面向目标点·结束后删除·", Explain = "你可以用这个函数来创建弹幕玩_(:3」∠)_")]
    [VarDataDefaultValue(Index = 3, Value = 0)]
    [VarDataDefaultValue(Index = 4, Value = true)]
    public static void CreateAndMove(UnitData unitData, Vector2 pos, Vector2 moveToPos, float time, bool autoRotate, bool moveEndDelete = true)
    {
        Unit_Move(Create(unitData, pos), moveToPos, time, autoRotate, moveEndDelete);
    }

    [FunctionInfo(Name = "设置单位缩放", Text = "设置·的缩放为·")]
    public static void SetScale(Unit unit, float scale)
    {
        if (!unit)
        {
            return;
        }
        Vector3 v = unit.transform.localScale;
        // Sets x and y to the same value and leaves z as it was.
        v.x = scale;
        v.y = scale;
        unit.transform.localScale = v;
    }

    [FunctionInfo(Name = "设置单位缩放_X轴", Text = "设置·的X轴缩放为·")]
    public static void SetScale_X(Unit unit, float scale)
    {
        if (!unit)
        {
            return;
        }
        Vector3 v = unit.transform.localScale;
        v.x = scale;
        unit.transform.localScale = v;
    }

    [FunctionInfo(Name = "设置单位缩放_Y轴", Text = "设置·的Y轴缩放为·")]
    public static void SetScale_Y(Unit unit, float scale)
    {
        if (!unit)
        {
            return;
        }
        Vector3 v = unit.transform.localScale;
        v.y = scale;
        unit.transform.localScale = v;
    }

    [FunctionInfo(Name = "设置单位坐标", Text = "设置·的坐标为·")]
    public static void SetPos(Unit unit, Vector2 pos)
    {
        if (!unit)
        {
            return;
        }
        // Keeps the current z so that a depth set through SetDepth survives the move.
        unit.transform.position = new Vector3(pos.x, pos.y, unit.transform.position.z);
    }

    [FunctionInfo(Name = "设置单位深度", Text = "设置·的深度为·")]
    public static void SetDepth(Unit unit, float depth)
    {
        if (!unit)
        {
            return;
        }
        Vector3 v = unit.transform.position;
        // The z of the world position serves as the unit's depth.
        v.z = depth;
        unit.transform.position = v;
    }

    [FunctionInfo(Name = "设置单位旋转_固定值", Text = "设置·的旋转角度为·")]
    public static void SetRotate_Z(Unit unit, float angle)
    {
        if (!unit)
        {
            return;
        }
        Vector3 v = unit.transform.eulerAngles;
        v.z = angle;
        unit.transform.eulerAngles = v;
    }

    [FunctionInfo(Name = "设置单位旋转_增加", Text = "为·增加·旋转角度")]
    public static void SetRotate_Z_Add(Unit unit, float angle)
    {
        if (!unit)
        {
            return;
        }
        // Unity reports eulerAngles.z in 0..360, so 350 plus 20 writes 370, which reads back as
        // 10.
        SetRotate_Z(unit, unit.transform.eulerAngles.z + angle);
    }

    [FunctionInfo(Name = "杀死单位", Text = "杀死·")]
    public static void Unit_Kill(Unit unit)
    {
        if (!unit)
        {
            return;
        }
        unit.Kill();
    }

    [FunctionInfo(Name = "删除单位", Text = "删除·", Explain = "注意：请确保只删除之后不会用到的单位")]
    public static void Unit_Delete(Unit unit)
    {
        if (!unit)
        {
            return;
        }
        unit.Delete();
    }

    [FunctionInfo(Name = "移动单位", Text = "移动·到·，完成所需·秒，开始时面向目标点·结束后删除·")]
    [VarDataDefaultValue(Index = 2, Value = 0)]
    [VarDataDefaultValue(Index = 3, Value = false)]
    public static void Unit_Move(Unit unit, Vector2 pos, float time, bool autoRotate, bool moveEndDelete = false)
    {
        if (!unit)
        {
            return;
        }
        if (autoRotate)
        {
            // Turns the unit to face the target once, before the tween starts, using the angle
            // from its current position to pos.
            SetRotate_Z(unit, Tool.VectorToAngle(unit.Pos2D, pos));
        }
        XTween xt = XTween.Create(unit.gameObject);
        xt.MoveTo(pos, time);
        xt.isFixed = true;
        // Delegates run in the order they were added, so the move-end handler sees the unit before
        // the delete handler below removes it.
        xt.E_OnRunEnd += EventManager.GetInstance().OnUnitMoveEnd;
        if (moveEndDelete)
        {
            xt.E_OnRunEnd += Unit_MoveEndDelete;
        }
    }

    private static XTween.D_OnRunEnd dg;
    private static void Unit_MoveEndDelete(XTween xt)
    {
        // Finds the Unit on the tween's GameObject; if there is none, Unit_Delete returns without
        // doing anything.
        Unit_Delete(xt.GetComponent<Unit>());
    }

    [FunctionInfo(Name = "平移单位", Text = "使·平移·坐标，完成所需·秒。", Explain = "让单位在一定时间内平移指定坐标")]
    public static void Unit_Move_Translation(Unit unit, Vector2 pos, float time)
    {
        if (unit != null)
        {
            // pos is an offset, not a target: a unit at (2, 3) given (1, -1) moves to (3, 2).
            Unit_Move(unit, unit.Pos2D + pos, time, false, false);
        }
    }

    [FunctionInfo(Name = "为单位添加力", Text = "为·添加一个角度为·大小为·的力", Explain = "如果单位身上没有刚体则无效")]
    public static void Unit_AddForce(Unit unit, float angle, float force)
    {
        // The as cast yields null for a unit that is not a MovingUnit, so only MovingUnit
        // instances receive the force through their r2d.
        if (unit && unit as MovingUnit)
        {
            ((MovingUnit)unit).r2d.AddForce(Tool.AngleToVector(angle) * force);
        }
    }

}
