/*
 * Links a selected placed unit to the attribute editor, and passes rotate requests on to the
 * rotate buttons of the selection.
 */
using UnityEngine;

/// <summary>
/// 选中的放置单位的属性窗口：操作按钮在选中单位数组上，属性在物体属性编辑面板中
/// </summary>
public class UI_PlaceUnitAttributePanel : MonoBehaviour
{
    /// <summary>
    /// 选中的放置单位（旋转、翻转、移动、删除按钮）
    /// </summary>
    public PlaceUnitArray pua;
    /// <summary>
    /// 属性编辑
    /// </summary>
    public UI_ObjectAttributesEditor oae;

    /// <summary>
    /// 编辑一个放置单位的属性：修改记录到它自己的属性数据中（创建单位时覆盖单位数据）
    /// </summary>
    public void Set(PlaceUnit pu)
    {
        if (pu.pud.oada == null)
        {
            pu.pud.oada = new ObjectAttributesDataArray();
        }
        // The editor gets the result of Tool.CopyOjbect, not pu.UD itself, and pu.pud.oada is its
        // attribute store. That store is created on the first edit.
        UnitData ud = (UnitData)Tool.CopyOjbect(pu.UD);
        pu.pud.oada.SetObjectAttributes(ud);
        oae.valueSave = true;
        oae.Set(ud, pu.pud.oada);
    }

    /// <summary>
    /// 旋转选中的单位，dir小于0逆时针
    /// </summary>
    public void ASRotate(int dir)
    {
        // A negative dir clicks rotateButton, while zero or a positive dir clicks rotateButton2.
        // Invoking onClick runs the same listeners as a real click.
        if (dir < 0)
        {
            pua.rotateButton.onClick.Invoke();
        }
        else
        {
            pua.rotateButton2.onClick.Invoke();
        }
    }
}
