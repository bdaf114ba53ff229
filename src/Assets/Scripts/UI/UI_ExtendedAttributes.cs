using UnityEngine;

/// <summary>
/// 选中放置单位的扩展属性面板
/// </summary>
public class UI_ExtendedAttributes : MonoBehaviour
{
    public UI_ObjectAttributesEditor oae;

    /// <summary>
    /// 关闭（单位被删除时）
    /// </summary>
    public void Close()
    {
        oae.Clear();
        gameObject.SetActive(false);
    }
}
