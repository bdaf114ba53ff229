/*
 * Runs a one-shot pick of a placed unit. OpenSelectPlaceUnit stores the callback, and Update waits
 * for a mouse release. The right button cancels. The left button calls back with the first hit
 * collider that has a PlaceUnit on itself or a parent. A click that hits none keeps waiting.
 */
using UnityEngine;

/// <summary>
/// 编辑器控制器：在场景中点选放置的单位
/// </summary>
public class EditorControl : MonoBehaviour
{
    public delegate void D_OnSelectPlaceUnit(PlaceUnit pu);

    //选择结束的回调
    private D_OnSelectPlaceUnit selectCallback;

    /// <summary>
    /// 开始选择场景中的单位，点击单位后回调（右键取消）
    /// </summary>
    public void OpenSelectPlaceUnit(D_OnSelectPlaceUnit callback)
    {
        selectCallback = callback;
        UI_Aikesi.Instance.AddTextContent("请点击场景中的单位，右键取消", 2);
    }

    void Update()
    {
        if (selectCallback == null)
            return;
        if (Input.GetMouseButtonUp(1))
        {
            selectCallback = null;
            return;
        }
        if (!Input.GetMouseButtonUp(0))
            return;

        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);
        for (int i = 0; i < hits.Length; i++)
        {
            PlaceUnit pu = hits[i].collider.GetComponentInParent<PlaceUnit>();
            if (pu != null)
            {
                D_OnSelectPlaceUnit callback = selectCallback;
                // Cleared before the call so the callback can start a new pick.
                selectCallback = null;
                callback(pu);
                return;
            }
        }
    }
}
