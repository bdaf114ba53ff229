/*
 * Buttons that rotate, flip and resize the unit that is about to be placed, forwarding each click
 * to the scene's PlaceUnitControl, plus an icon and name showing which unit that is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 将要放置的单位（跟随鼠标的精灵）的属性：旋转、翻转、大小
/// </summary>
public class UI_PlaceUnitSpriteAttributePanel : MonoBehaviour
{
    public Image iconImage;
    public Text nameText;
    public Button rotateButton;
    public Button flipXButton;
    public Button flipYButton;
    public Button addSizeButton;
    public Button subSizeButton;

    PlaceUnitControl puc;

    void Awake()
    {
        rotateButton.onClick.AddListener(() => GetPUC().ASPusRotate(new Vector3(0, 0, 90)));
        flipXButton.onClick.AddListener(() => GetPUC().FlipPusX());
        flipYButton.onClick.AddListener(() => GetPUC().FlipPusY());
        addSizeButton.onClick.AddListener(() => GetPUC().ASPusSize(GridData.GridSize));
        // Each click grows or shrinks the size by one grid cell in both axes.
        subSizeButton.onClick.AddListener(() => GetPUC().ASPusSize(GridData.GridSize * -1));
    }

    /// <summary>
    /// The control is looked up on first use and cached, so clicks before it exists may return
    /// null.
    /// </summary>
    PlaceUnitControl GetPUC()
    {
        if (puc == null)
        {
            puc = FindObjectOfType<PlaceUnitControl>();
        }
        return puc;
    }

    /// <summary>
    /// 显示要放置的单位
    /// </summary>
    public void Set(UnitData ud)
    {
        iconImage.sprite = ud.GetSprite();
        nameText.text = ud.name;
    }
}
