using UnityEngine;

/// <summary>
/// 触碰信息
/// </summary>
public class TouchInfo
{
    /// <summary>触碰ID：手指为 0 以上，鼠标左键 -1 右键 -2 中键 -3</summary>
    public int touchID;
    /// <summary>开始触碰时的屏幕坐标</summary>
    public Vector2 initTouchPos;

    public TouchInfo(int touchID, Vector2 initTouchPos)
    {
        this.touchID = touchID;
        this.initTouchPos = initTouchPos;
    }
}
