/*
 * Holds the set of placed units picked with the selection box and applies rotate, flip, move and
 * delete to all of them at once. Each unit's per-unit flags (canRotate, canMove, canDelete) are
 * checked before acting on it. Selected units are tinted with selectColor and get their unit
 * colour back when the selection is cleared. Moving is a small state machine: MovePlaceUnitStart
 * records the snapped mouse position, Update shifts units by each snapped delta, and releasing the
 * left button ends it. Buttons are optional; without deleteButton the class only tracks the
 * selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选中的放置单位（选框选择），可以一起旋转、翻转、移动、删除
/// </summary>
public class PlaceUnitArray : MonoBehaviour
{
    public Button rotateButton;
    public Button rotateButton2;
    public Button flipXButton;
    public Button flipYButton;
    public Button moveButton;
    public Button deleteButton;

    /// <summary>
    /// 选中单位的颜色
    /// </summary>
    public Color selectColor = new Color(0.5f, 1, 0.5f, 1);

    /// <summary>
    /// 选中的单位
    /// </summary>
    public List<PlaceUnit> list = new List<PlaceUnit>();

    //正在移动
    private bool isMove;
    /// <summary>
    /// Last grid-snapped mouse world position, so each frame moves by whole grid steps.
    /// </summary>
    private Vector2 lastPos;

    //按钮在属性面板中，没有面板时只记录选择
    void Start()
    {
        // Only deleteButton is checked; the other five buttons are assumed to be assigned whenever
        // it is.
        if (deleteButton == null)
            return;
        rotateButton.onClick.AddListener(RotateLeft);
        rotateButton2.onClick.AddListener(RotateRight);
        flipXButton.onClick.AddListener(FlipPlaceUnitX);
        flipYButton.onClick.AddListener(FlipPlaceUnitY);
        moveButton.onClick.AddListener(MovePlaceUnitStart);
        deleteButton.onClick.AddListener(DeletePlaceUnit);
        UpdateButton();
    }

    void Update()
    {
        if (!isMove)
            return;
        Vector2 pos = Tool.ScreenPosToGridWorldPos(Input.mousePosition);
        // Units move by the delta since the last snapped position, e.g. lastPos (2,3) to pos (3,3)
        // moves each movable unit by (1,0).
        if (pos != lastPos)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Destroyed entries can still be in the list, so null is checked before use.
                if (list[i] != null && list[i].pud.canMove)
                {
                    list[i].transform.position += (Vector3)(pos - lastPos);
                }
            }
            lastPos = pos;
        }
        // The move ends on the frame the left button is released, after that frame's delta is
        // applied.
        if (Input.GetMouseButtonUp(0))
        {
            isMove = false;
        }
    }

    public void AddPlaceUnit(PlaceUnit pu)
    {
        // Adding a unit twice is ignored, so the tint and the list stay single.
        if (list.Contains(pu))
            return;
        list.Add(pu);
        pu.pus.sr.color = selectColor;
        UpdateButton();
    }

    public void ClearPlaceUnit()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                // Restores the colour defined by the unit's data rather than any colour the sprite
                // had before selection.
                list[i].pus.sr.color = list[i].UD.colorData.ToColor();
            }
        }
        list.Clear();
        isMove = false;
        UpdateButton();
    }

    void RotateLeft()
    {
        Rotate(90);
    }

    void RotateRight()
    {
        Rotate(-90);
    }

    /// <summary>
    /// 旋转选中的单位
    /// </summary>
    public void Rotate(float angle)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].pud.canRotate)
            {
                // Adds to the z Euler angle, e.g. RotateLeft twice gives +180; units with
                // canRotate false are skipped.
                list[i].transform.eulerAngles += new Vector3(0, 0, angle);
            }
        }
    }

    public void FlipPlaceUnitX()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
                list[i].pus.sr.flipX = !list[i].pus.sr.flipX;
        }
    }

    public void FlipPlaceUnitY()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
                list[i].pus.sr.flipY = !list[i].pus.sr.flipY;
        }
    }

    /// <summary>
    /// 开始移动选中的单位（跟随鼠标，松开鼠标结束）
    /// </summary>
    public void MovePlaceUnitStart()
    {
        isMove = true;
        lastPos = Tool.ScreenPosToGridWorldPos(Input.mousePosition);
    }

    /// <summary>
    /// 删除选中的单位
    /// </summary>
    public void DeletePlaceUnit()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].pud.canDelete)
            {
                PlaceUnitManager.DeletePlaceUnit(list[i]);
            }
        }
        // The whole selection is cleared, including units whose canDelete is false and so were not
        // deleted; they also keep the selection tint.
        list.Clear();
        UpdateButton();
    }

    //有选中的单位时按钮可用
    void UpdateButton()
    {
        if (deleteButton == null)
            return;
        // All six buttons are enabled only while at least one unit is selected.
        bool be = list.Count > 0;
        rotateButton.interactable = be;
        rotateButton2.interactable = be;
        flipXButton.interactable = be;
        flipYButton.interactable = be;
        moveButton.interactable = be;
        deleteButton.interactable = be;
    }
}
