/*
 * Floating panel that shows the items of an SK_ItemControl as frames in a grid and keeps itself
 * above that control's unit on screen. Create spawns the prefab and Set fills it, after which
 * LateUpdate follows the unit every frame. Selection works by item or by grid column and row, and
 * E_OnSelectItemFrame reports the chosen frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_ItemPanel : MonoBehaviour {
    public GridLayoutGroup grid;
    RectTransform canvasRt;
    Camera canvasCamera;
    Vector2 pos;

    public D_OnSelectItemFrame E_OnSelectItemFrame;
    UI_ItemFrame currentItemFrame;

    SK_ItemControl ic;

    List<UI_ItemFrame> list = new List<UI_ItemFrame>();

    // Use this for initialization
    void Start() {
        Canvas c = transform.GetComponentInParent<Canvas>();
        if (c) {
            canvasRt = c.GetComponent<RectTransform>();
            canvasCamera = c.worldCamera;
        }
    }

    /// <summary>
    /// Runs after movement so the panel tracks the unit's final position. The unit's pivot point
    /// (Vector2.up) goes from world to screen via Camera.main, then into the canvas's local space.
    /// Nothing happens until Start has found a canvas and Set has supplied a control.
    /// </summary>
    void LateUpdate() {
        if (canvasRt == null || ic == null) {
            return;
        }

        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRt, Camera.main.WorldToScreenPoint(ic.unit.GetPos_Pivot(Vector2.up)), canvasCamera, out pos);


        transform.localPosition = pos;
    }

    public void Add(ItemData id) {
        UI_ItemFrame go = UI_ItemFrame.Create(grid.transform);
        go.SetItemData(id);
        list.Add(go);
    }

    public void Remove(ItemData id) {

    }

    /// <summary>
    /// Returns the frame's column and row from its child order, e.g. index 7 with constraintCount 3
    /// gives (1, 2). An item that is not found yields (0, 0).
    /// </summary>
    public Vector2 GetItemFramePos(ItemData id) {
        UI_ItemFrame[] itfs = grid.GetComponentsInChildren<UI_ItemFrame>();
        for (int i = 0; i < itfs.Length; i++) {
            if (itfs[i].id == id) {
                return new Vector2(i % grid.constraintCount, i/grid.constraintCount);
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Moves relative to the current frame and does nothing when no frame is selected. An offset
    /// that lands outside the grid is ignored by Select_Pos.
    /// </summary>
    public void Select_Offset(Vector2 offset) {
        if (currentItemFrame) {
            offset += GetItemFramePos(currentItemFrame.id);

            Select_Pos(offset);
        }
    }

    public void Select_Pos(Vector2 pos) {
        UI_ItemFrame[] itfs = grid.GetComponentsInChildren<UI_ItemFrame>();

        // Inverse of GetItemFramePos: (1, 2) with constraintCount 3 gives index 7, and fractional
        // coordinates are truncated.
        int index = (int)(pos.x + pos.y * grid.constraintCount);

        if (index < itfs.Length && index >= 0) {
            Select(itfs[index].id);
        }
    }

    public UI_ItemFrame CurrentItemFrame {
        get { return currentItemFrame; }
    }

    public void Select(ItemData id) {
        for (int i = 0; i < list.Count; i++) {
            if (list[i].id == id) {
                currentItemFrame = list[i];
                if (E_OnSelectItemFrame != null) {
                    E_OnSelectItemFrame(list[i]);
                }

                list[i].selectImage.gameObject.SetActive(true);
            }
            else {
                list[i].selectImage.gameObject.SetActive(false);
            }
        }
    }

    public void Set(SK_ItemControl ic) {
        this.ic = ic;

        for (int i = 0; i < ic.list.Count; i++) {
            Add(ic.list[i]);
        }
    }

    public void Close() {
        Destroy(gameObject);
    }

    public static UI_ItemPanel Create(SK_ItemControl ic) {
        GameObject ui = OBJ.CreateUI("UI/Game/UI_ItemPanel", null);
        UI_ItemPanel p = ui.GetComponent<UI_ItemPanel>();

        p.Set(ic);

        return p;
    }

    public delegate void D_OnSelectItemFrame(UI_ItemFrame itf);
}
