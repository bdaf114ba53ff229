/*
 * Editor component that links a placed unit's saved data, its child sprite object and the level it
 * belongs to. The unit data is looked up through the placed data on every read, and the sprite's
 * physics layer is kept in step with the layer name stored in the data.
 */
using UnityEngine;

/// <summary>
/// 编辑器中放置的单位
/// </summary>
public class PlaceUnit : MonoBehaviour
{
    /// <summary>
    /// 放置单位数据
    /// </summary>
    public PlaceUnitData pud;

    /// <summary>
    /// 单位的图片
    /// </summary>
    public PlaceUnitSprite pus;

    //所在关卡
    private Level level;

    /// <summary>
    /// 单位数据
    /// </summary>
    public UnitData UD
    {
        get
        {
            return pud.GetUnitData();
        }
    }

    public Level GetLevel()
    {
        return level;
    }

    /// <summary>
    /// 设置所在关卡（放在关卡下面，随关卡显示和隐藏）
    /// </summary>
    public void SetLevel(Level level)
    {
        this.level = level;
        // A null level, or one that is already the parent, leaves the transform where it is;
        // reparenting keeps the world position (true), so the object does not jump.
        if (level != null && transform.parent != level.transform)
        {
            transform.SetParent(level.transform, true);
        }
    }

    public Sprite GetSprtie()
    {
        return pus.sr.sprite;
    }

    /// <summary>
    /// 设置单位所在的层
    /// </summary>
    public void SetPlaceUnitDataLayer(string layer)
    {
        pud.layer = layer;
        SetLayer(layer);
    }

    /// <summary>
    /// 设置图片的物理层（选框按层选择单位）
    /// </summary>
    public void SetLayer(string layer)
    {
        int l = LayerMask.NameToLayer(layer);
        // NameToLayer gives -1 for an unknown name; in that case the data still stores the name
        // but the sprite keeps its current layer.
        if (l >= 0)
        {
            pus.gameObject.layer = l;
        }
    }
}
