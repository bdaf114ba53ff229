using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 函数框
/// </summary>
public class UI_FunctionFrame : MonoBehaviour
{
    /// <summary>
    /// 函数数据
    /// </summary>
    public FunctionData fd;
    /// <summary>
    /// 函数图像
    /// </summary>
    public Image image;
    /// <summary>
    /// 函数文本
    /// </summary>
    public Text text;

    /// <summary>
    /// 当点击时触发
    /// </summary>
    public event D_OnClick E_OnClick;
    /// <summary>
    /// 当点击删除时触发
    /// </summary>
    public event D_OnClick E_OnClickDelete;

    /// <summary>
    /// 创建函数框
    /// </summary>
    /// <param name="fd">函数数据</param>
    /// <param name="parent">父物体</param>
    public static UI_FunctionFrame Create(FunctionData fd, Transform parent)
    {
        // Instantiates the frame prefab under parent and fills it at once. fd must not be null
        // because Set reads it.
        UI_FunctionFrame ff = OBJ.CreateUI("UI/GameEditor/FunctionFrame", parent).GetComponent<UI_FunctionFrame>();
        ff.Set(fd);
        return ff;
    }

    /// <summary>
    /// 点击时触发
    /// </summary>
    public void OnClick()
    {
        if (E_OnClick != null)
        {
            // The frame passes itself, so handlers can read fd or remove this frame.
            E_OnClick(this);
        }
    }
    public void OnClickDelete()
    {
        if (E_OnClickDelete != null)
        {
            E_OnClickDelete(this);
        }
    }

    /// <summary>
    /// 设置函数数据
    /// </summary>
    /// <param name="fd"></param>
    public void Set(FunctionData fd)
    {
        this.fd = fd;
        // The label is rebuilt only here, so changes to fd show up only after Set is called again.
        text.text = fd.GetValueText(true, false);
    }

    //函数框回调
    public delegate void D_OnClick(UI_FunctionFrame ff);
}
