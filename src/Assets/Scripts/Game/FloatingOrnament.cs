using UnityEngine;

/// <summary>
/// 背景中的浮动精灵，由 GameBackground 移动
/// </summary>
public class FloatingOrnament : MonoBehaviour
{
    /// <summary>
    /// 图片
    /// </summary>
    public SpriteRenderer sr;

    /// <summary>
    /// 移动方向
    /// </summary>
    public Vector2 moveDir;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed;
}
