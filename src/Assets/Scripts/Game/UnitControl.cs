/*
 * Forwards one player's axis and key input to every unit it holds, in list order; SelectUnit
 * replaces the selection with one unit, while AddUnit appends without checking for duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
public class UnitControl
{
    public List<Unit> list = new List<Unit>();
    public void SelectUnit(Unit unit)
    {
        list.Clear();
        list.Add(unit);
    }
    public void AddUnit(Unit unit)
    {
        list.Add(unit);
    }
    /// <summary>
    /// Null when index is at or past the count.
    /// </summary>
    public Unit GetUnit(int index)
    {
        if (list.Count > index)
        {
            return list[index];
        }
        return null;
    }
    public void OnInputAxis(Vector2 axis)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnPlayerInputAxis(axis);
        }
    }

    public void OnInput(ControlKey ck, int type)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnPlayerInput(ck,type);
        }
    }
}
