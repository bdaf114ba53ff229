/*
 * Dialog that picks a unit either from the scene or as a function, then passes a string to
 * Callback and destroys itself. A scene pick yields the placed unit's ID. A function pick yields
 * "&" followed by the FunctionData's JSON, so the two forms differ by that prefix. Either pick
 * confirms at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UnitSelectPanel : MonoBehaviour
{
    private string value;
    public delegate void D_Callback(string value);
    public D_Callback Callback;
    private void Awake()
    {
        UI_Panel.Create(transform, UI_Panel.PanelMode.Common);
    }
    public static UI_UnitSelectPanel Create(D_Callback Callback) {
        UI_UnitSelectPanel usp = OBJ.CreateUI("UI/GameEditor/UI_UnitSelectPanel", UI_GameEditor.CanHideTransfrom).GetComponent<UI_UnitSelectPanel>();
        usp.Callback = Callback;
        return usp;
    }
    public void OnClickFunctionSelect()
    {
        UI_FunctionEditor.Create(OnSelectFunctionEnd, typeof(Unit));
    }
    public void OnClickSceneSelect()
    {
        UI_GameEditor.GetInstance().ec.OpenSelectPlaceUnit(OnUnitSelectEnd);
    }
    private void OnUnitSelectEnd(PlaceUnit pu)
    {
        value = pu.pud.ID;
        OnClickYes();
    }
    void OnSelectFunctionEnd(FunctionData fd) {
        value = "&" + XJson.ToJson(fd, false);
        OnClickYes();
    }
    /// <summary>
    /// value stays null if no pick was made; the callback fires before the panel is destroyed.
    /// </summary>
    public void OnClickYes() {
        if (Callback!=null) {
            Callback(value);
        }
        Close();
    }
    /// <summary>
    /// Closes without calling Callback.
    /// </summary>
    public void OnClickNo() {
        Close();
    }
    void Close() {
        Destroy(gameObject);

    }
}
