/*
 * Select-list entry for a UnitData, with a shrink button that expands or collapses its associated
 * units. The button raises E_OnClickShrinkButton so the owner decides what to show, and
 * IsOpenAssociatedUnitData turns the button 90 degrees when open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_UnitDataSelectFrame : UI_SelectFrame
{
    public Button shrinkButton;

    /// <summary>
    /// Holds the caller's list reference, not a copy.
    /// </summary>
    private List<UnitData> associatedUnitDataList;
    public  List<UnitData> AssociatedUnitDataList {
        set { associatedUnitDataList = value; }
        get { return associatedUnitDataList; }
    }

    private bool isOpenAssociatedUnitData;
    public bool IsOpenAssociatedUnitData {
        set {
            isOpenAssociatedUnitData = value;
            if (isOpenAssociatedUnitData)
            {
                shrinkButton.transform.eulerAngles = new Vector3(0, 0, 90);
            }
            else
            {
                shrinkButton.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
        get { return isOpenAssociatedUnitData; } 
    }

    public delegate void D_OnClickShrinkButton(UI_UnitDataSelectFrame sf);
    public event D_OnClickShrinkButton E_OnClickShrinkButton;

    void Start()
    {
        shrinkButton.onClick.AddListener(OnClickShrinkButton);
    }

    /// <summary>
    /// Clearing empties the list object itself, so any other holder of the same list sees it empty
    /// once this frame is destroyed.
    /// </summary>
    void OnDestroy() {
        if (associatedUnitDataList != null) {
            associatedUnitDataList.Clear();
            associatedUnitDataList = null;
        }
    }

    public void SetShrinkButtonActive(bool be) {
        shrinkButton.gameObject.SetActive(be);
    }

    public static UI_UnitDataSelectFrame Create(UnitData ud, Transform parent) {
        UI_UnitDataSelectFrame sf = OBJ.CreateUI("UI/GameEditor/UnitDataSelectFrame", parent).GetComponent<UI_UnitDataSelectFrame>();
        // Uses the unit's name as the label and passes the unit as the entry's data.
        sf.Set(ud.name, ud);
        return sf;
    }

    private void OnClickShrinkButton() {
        if (E_OnClickShrinkButton != null) {
            E_OnClickShrinkButton(this);
        }
    }

}
