/*
 * Keeps a duplicate-free list of units for scripted actions. Create stores each new group in the
 * static lastCreatedUnitGroup. The getters return null on an empty group. The two RunGroupAction
 * methods point the static SelectUnit at each member in turn and run the action array once per
 * member.
 */
using System.Collections.Generic;
using UnityEngine;

[FunctionClassInfo(Name = "单位组")]
public class UnitGroup
{
    [FunctionInfo(Name = "最后创建的单位组", Type = "R")]
    public static UnitGroup lastCreatedUnitGroup;

    private List<Unit> list = new List<Unit>();

    public UnitGroup() { }

    [FunctionInfo(Name = "创建单位组", Text = "创建一个单位组")]
    public static UnitGroup Create() {
        lastCreatedUnitGroup = new UnitGroup();
        return lastCreatedUnitGroup;
    }

    [FunctionInfo(Name = "添加单位", Text = "为·添加·")]
    public void Add(Unit unit) {
        // Duplicates are ignored, so the list works as a set; Contains is a linear scan.
        if (!list.Contains(unit)) list.Add(unit);
    }

    [FunctionInfo(Name = "添加与其碰撞到的所有单位", Text = "为·添加与·碰撞到的所有单位")]
    public void Add_Collision(Unit unit) {
        // Each unit returned by the collision check goes through Add, so units already in the
        // group are skipped.
        Unit[] units = unit.uc.CheckAllCollisionUnit();
        for (int i = 0; i < units.Length; i++) Add(units[i]);
    }

    [FunctionInfo(Name = "添加关卡内所有单位", Text = "为·添加当前关卡内所有单位")]
    public void AddLevelAllUnit() {
        Level lv = Level.GetCurrentLevel();
        if (lv != null) {
            Unit[] units = lv.GetAllUnit();
            for (int i = 0; i < units.Length; i++) Add(units[i]);
        }
    }

    /// <summary>
    /// A null array is a no-op; duplicates inside it are filtered by Add.
    /// </summary>
    public void Add_Array(Unit[] units) {
        if (units == null) return;
        for (int i = 0; i < units.Length; i++) Add(units[i]);
    }

    [FunctionInfo(Name = "删除单位", Text = "从·中删除·")]
    public void Remove(Unit unit) {
        if (list.Contains(unit)) list.Remove(unit);
    }

    public void Remove_Array(Unit[] units) {
        if (units == null) return;
        for (int i = 0; i < units.Length; i++) Remove(units[i]);
    }

    [FunctionInfo(Name = "清空单位组", Text = "清空·")]
    public void Clear() {
        list.Clear();
    }

    [FunctionInfo(Name = "单位组中单位数量", Text = "·中单位数量")]
    public int GetUnitCount() {
        return list.Count;
    }

    [FunctionInfo(Name = "获取单位(指定下标)", Text = "从·中获取下标为·的单位")]
    public Unit GetUnit(int index) {
        // Out-of-range indexes are clamped rather than rejected. With 3 units, index -2 gives the
        // first unit and index 7 gives the last. Only an empty group returns null.
        if (list.Count <= 0) return null;
        if (index < 0) index = 0;
        else if (index > list.Count - 1) index = list.Count - 1;
        return list[index];
    }

    [FunctionInfo(Name = "获取单位(随机)", Text = "从·中随机获取一个单位")]
    public Unit GetRandomUnit() {
        if (list.Count <= 0) return null;
        else return list[Random.Range(0, list.Count)];
    }

    [FunctionInfo(Name = "获取单位(第一个)", Text = "从·中获取第一个单位")]
    public Unit GetUnit_First() {
        if (list.Count <= 0) return null;
        else return list[0];
    }

    [FunctionInfo(Name = "获取单位(最后一个)", Text = "从·中获取最后一个单位")]
    public Unit GetUnit_Last() {
        if (list.Count <= 0) return null;
        else return list[list.Count - 1];
    }

    /// <summary>
    /// SelectUnit is shared by all groups, so a group action run from inside another group's action
    /// overwrites it.
    /// </summary>
    [FunctionInfo(Name = "选取单位", Type = "R")]
    public static Unit SelectUnit;

    [FunctionInfo(Name = "选取单位组内所有单位做动作", Text = "选取·内所有单位做动作")]
    public void RunGroupAction(ActionDataArray ada) {
        for (int i = 0; i < list.Count; i++) {
            // Null entries are removed during the pass; the i-- keeps the entry that shifts into
            // slot i from being skipped.
            if (list[i] == null) {
                list.RemoveAt(i); i--;
                continue;
            }
            SelectUnit = list[i];
            ada.Run();
        }
    }

    [FunctionInfo(Name = "选取单位组内所有单位做动作(逆向)", Text = "选取·内所有单位做动作(逆向)")]
    public void RunGroupAction_R(ActionDataArray ada) {
        // Walking backwards means RemoveAt only shifts entries already visited, so no index
        // correction is needed.
        for (int i = list.Count - 1; i >= 0; i--) {
            if (list[i] == null) {
                list.RemoveAt(i);
                continue;
            }
            SelectUnit = list[i];
            ada.Run();
        }
    }
}
