using UnityEngine;

/// <summary>
/// 路径编辑面板（UI_GameEditor.pp）
/// </summary>
public class UI_PathPanel : MonoBehaviour
{
}
