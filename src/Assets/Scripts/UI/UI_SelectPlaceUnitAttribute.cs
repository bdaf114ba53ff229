/*
 * Shows and edits one PlaceUnit's local position, local scale and z rotation through seven input
 * fields, and keeps a list of attribute revise frames created for it. SetValue copies the
 * transform into the fields, and OnInputEnd parses them back onto it. Awake hooks the move toggle
 * of spu so the fields refresh whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_SelectPlaceUnitAttribute : MonoBehaviour {
    public UI_Windows windows;
    public UI_SelectPlaceUnit spu;
    public Transform Grid;
    private PlaceUnit placeUnit;
    public InputField posXInputField;
    public InputField posYInputField;
    public InputField posZInputField;
    public InputField scaleXInputField;
    public InputField scaleYInputField;
    public InputField scaleZInputField;
    public InputField rotateInputField;
    public List<UI_AttributeReviseFrame> arfList = new List<UI_AttributeReviseFrame>();

    void Awake()
    {
        spu.E_OnSwitchMoveButton += OnSwitchMoveButton;
    }

    public void SetPlaceUnit(PlaceUnit pu)
    {
        placeUnit = pu;
        // A null unit is stored and the method returns, leaving existing frames and field text
        // unchanged.
        if (!pu)
        {
            return;
        }
        ClearAttributeReviseFrame();
        SetPlaceUnitAttribute(pu);
        SetValue(pu);
    }
    void SetPlaceUnitAttribute(PlaceUnit pu)
    {
        Debug.Log(">>>>");
    }


    UI_AttributeReviseFrame AddAttributeReviseFrame()
    {
        // Each frame is built for the current unit and removes itself from the list through
        // E_OnDelete.
        UI_AttributeReviseFrame arf = UI_AttributeReviseFrame.Create(placeUnit, Grid);
        arf.E_OnDelete += DeleteAttributeReviseFrame;
        arfList.Add(arf);
        return arf;
    }
    void DeleteAttributeReviseFrame(UI_AttributeReviseFrame arf)
    {
        arfList.Remove(arf);
        Destroy(arf.gameObject);
    }

    void ClearAttributeReviseFrame()
    {
        for (int i = 0; i < arfList.Count; i++)
        {
            Destroy(arfList[i].gameObject);
        }
        arfList.Clear();
    }

    void SetValue(PlaceUnit pu)
    {
        if (!pu)
        {
            return;
        }
        posXInputField.text = pu.transform.localPosition.x.ToString();
        posYInputField.text = pu.transform.localPosition.y.ToString();
        posZInputField.text = pu.transform.localPosition.z.ToString();
        scaleXInputField.text = pu.transform.localScale.x.ToString();
        scaleYInputField.text = pu.transform.localScale.y.ToString();
        scaleZInputField.text = pu.transform.localScale.z.ToString();
        // Rotation is read from world eulerAngles, while position and scale are local.
        rotateInputField.text = pu.transform.eulerAngles.z.ToString();
    }
    public void OnInputEnd(InputField inputField)
    {
        if (!placeUnit)
        {
            return;
        }
        // Each field falls back to the transform's current value when float.TryParse fails, so
        // text such as abc in the X field leaves x unchanged; parsing follows the current culture.
        Vector3 local = new Vector3(ParseOr(posXInputField.text, placeUnit.transform.localPosition.x), ParseOr(posYInputField.text, placeUnit.transform.localPosition.y), ParseOr(posZInputField.text, placeUnit.transform.localPosition.z));
        Vector3 scale = new Vector3(ParseOr(scaleXInputField.text, placeUnit.transform.localScale.x), ParseOr(scaleYInputField.text, placeUnit.transform.localScale.y), ParseOr(scaleZInputField.text, placeUnit.transform.localScale.z));
        // Only z is editable, and x and y are written back unchanged.
        Vector3 rotate = new Vector3(placeUnit.transform.eulerAngles.x, placeUnit.transform.eulerAngles.y, ParseOr(rotateInputField.text, placeUnit.transform.eulerAngles.z));
        placeUnit.transform.localPosition = local;
        placeUnit.transform.localScale = scale;
        placeUnit.transform.eulerAngles = rotate;
    }

    private float ParseOr(string text, float fallback)
    {
        float value;
        return float.TryParse(text, out value) ? value : fallback;
    }

    void OnSwitchMoveButton(bool be)
    {
        SetValue(placeUnit);
    }

    public void OnClickAddButton()
    {

        AddAttributeReviseFrame();
    }

    public void OnClickSaveButton()
    {

    }
    void Update()
    {

    }

}
