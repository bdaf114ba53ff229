/*
 * Creates one entry for the unit list from a prefab, storing the unit data and showing its name
 * and sprite.
 */
using UnityEngine;

/// <summary>
/// 放置面板中的一个单位
/// </summary>
public class UI_PlaceUnitSelectFrame : UI_SelectFrame
{
    public UnitData ud;

    public static UI_PlaceUnitSelectFrame Create(UnitData ud, Transform parent)
    {
        UI_PlaceUnitSelectFrame pusf = OBJ.CreateUI("UI/GameEditor/PlaceUnitSelectFrame", parent).GetComponent<UI_PlaceUnitSelectFrame>();
        pusf.ud = ud;
        pusf.Set(ud.name, ud);
        pusf.SetObject(ud.GetSprite(), ud.name);
        return pusf;
    }
}
