using UnityEngine;

/// <summary>
/// 路径节点属性面板（UI_AttributePanel.pap）
/// </summary>
public class UI_PathAttributePanel : MonoBehaviour
{
}
