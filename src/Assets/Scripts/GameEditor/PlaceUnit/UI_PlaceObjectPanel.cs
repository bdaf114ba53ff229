/*
 * Editor panel for choosing what to place: a category list fills a unit list, and picking a unit
 * fills the placement-mode dropdown from the unit's allowed modes and raises E_OnSelectUnitData.
 * It also offers a layer dropdown (All plus every UnitData.UnitLayer name) and can check whether a
 * unit type has reached its maximum placement count across all levels. The category list is
 * rebuilt on Start and again whenever a game finishes loading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 单位放置面板：按分类选择要放置的单位，当前图层与放置方式
/// </summary>
public class UI_PlaceObjectPanel : MonoBehaviour
{
    /// <summary>
    /// 放置方式
    /// </summary>
    [System.Flags]
    public enum PlaceMode
    {
        [Info(Name = "单个")]
        Common = 1,
        [Info(Name = "拉伸")]
        Pull = 2,
        [Info(Name = "矩形")]
        Rect = 4,
        [Info(Name = "平铺")]
        Tile = 8,
        /// <summary>
        /// PlaceMode is a flag set, so a unit's placeMode can combine several of these values.
        /// </summary>
        All = Common | Pull | Rect | Tile,
    }
    public const string ALL_LAYER = "All";

    public UI_SelectPanel classifySP;
    public UI_SelectPanel unitSP;
    public Dropdown layerDD;
    public Dropdown placeModeDD;

    public delegate void D_OnSelectUnitData(UnitData ud);
    public event D_OnSelectUnitData E_OnSelectUnitData;

    //当前单位可用的放置方式
    List<PlaceMode> placeModeList = new List<PlaceMode>();
    PlaceMode currentPlaceMode = PlaceMode.Common;

    /// <summary>
    /// 当前图层（All为全部）
    /// </summary>
    public string CurrentLayer
    {
        get
        {
            // Reads the chosen option's text, falling back to All while the dropdown has no
            // options yet.
            return layerDD.options.Count > 0 ? layerDD.options[layerDD.value].text : ALL_LAYER;
        }
    }
    /// <summary>
    /// 当前放置方式（使用橡皮擦时没有放置方式）
    /// </summary>
    public PlaceMode CurrentPlaceMode
    {
        get
        {
            if (UI_GameEditor.GetInstance().pu.currentEditorType == UI_PlaceUnit.ERASER)
            {
                // Zero is no mode at all, so none of the flag checks match while the eraser is
                // active.
                return 0;
            }
            return currentPlaceMode;
        }
    }

    void Start()
    {
        // All is added first, so it is option index 0 and the default.
        layerDD.options.Add(new Dropdown.OptionData() { text = ALL_LAYER });
        foreach (string name in System.Enum.GetNames(typeof(UnitData.UnitLayer)))
        {
            layerDD.options.Add(new Dropdown.OptionData() { text = name });
        }
        placeModeDD.onValueChanged.AddListener(OnSelectPlaceMode);
        classifySP.E_OnSelect += OnSelectClassify;
        unitSP.canCancel = true;
        unitSP.autoSelect = false;
        unitSP.E_OnSelect += OnSelectUnit;
        UpdatePlaceClassify();
        // Unsubscribed in OnDestroy so a destroyed panel is not called back.
        GameEditor.E_OnLoadGameEnd += UpdatePlaceClassify;
    }
    void OnDestroy()
    {
        GameEditor.E_OnLoadGameEnd -= UpdatePlaceClassify;
    }

    /// <summary>
    /// 更新分类（单位数据增删后）
    /// </summary>
    public void UpdatePlaceClassify()
    {
        classifySP.Clear();
        unitSP.Clear();
        foreach (UnitData ud in GameData.GetInstance().uda.GetAllUnitDataArray())
        {
            // Hidden units and units without a category are skipped, and each category is added
            // only once.
            if (!ud.hide && ud.classify != null && classifySP.List.Find(sf => sf.value == ud.classify) == null)
            {
                classifySP.Add(ud.classify);
            }
        }
    }

    void OnSelectClassify(UI_SelectFrame sf)
    {
        unitSP.Clear();
        if (sf == null)
        {
            return;
        }
        foreach (UnitData ud in GameData.GetInstance().uda.GetAllUnitDataArray())
        {
            if (!ud.hide && ud.classify == sf.value)
            {
                // Only units whose category matches the selected frame's value are listed.
                unitSP.Add(UI_PlaceUnitSelectFrame.Create(ud, unitSP.grid.transform));
            }
        }
    }

    void OnSelectUnit(UI_SelectFrame sf)
    {
        // A null frame (deselected, since canCancel is on) clears the mode list and still raises
        // the event with null.
        UnitData ud = sf == null ? null : ((UI_PlaceUnitSelectFrame)sf).ud;
        placeModeList.Clear();
        placeModeDD.ClearOptions();
        if (ud != null)
        {
            //单位可用的放置方式，默认为初始放置方式
            foreach (PlaceMode pm in new PlaceMode[] { PlaceMode.Common, PlaceMode.Pull, PlaceMode.Rect, PlaceMode.Tile })
            {
                if ((ud.placeMode & pm) != 0)
                {
                    placeModeList.Add(pm);
                    placeModeDD.options.Add(new Dropdown.OptionData() { text = Tool.GetInfoAttribute(pm, pm.ToString()).Name });
                }
            }
            currentPlaceMode = ud.initPlaceMode;
            // IndexOf returns -1 when the initial mode is not among the allowed ones; Mathf.Max
            // turns that into option 0.
            placeModeDD.value = Mathf.Max(0, placeModeList.IndexOf(currentPlaceMode));
            placeModeDD.RefreshShownValue();
        }
        if (E_OnSelectUnitData != null)
        {
            E_OnSelectUnitData(ud);
        }
    }

    void OnSelectPlaceMode(int index)
    {
        // The index check keeps a dropdown index outside placeModeList from throwing.
        if (index < placeModeList.Count)
        {
            currentPlaceMode = placeModeList[index];
        }
    }

    /// <summary>
    /// 单位是否还可以放置（不超过最大放置数量）
    /// </summary>
    public bool UnitDataCanPlace(UnitData ud)
    {
        int max = ud.GetMaxPlaceNumber();
        // A negative maximum means no limit.
        if (max < 0)
        {
            return true;
        }
        int count = 0;
        foreach (Level level in LevelManager.GetAllLevel())
        {
            // Counts placed units of this type across every level, comparing unit data by
            // reference.
            count += level.puList.FindAll(pu => pu.UD == ud).Count;
        }
        // With max 3 and 3 already placed, 3 < 3 is false, so no more may be placed.
        return count < max;
    }
}
