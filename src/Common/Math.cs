using UnityEngine;

/// <summary>
/// 数学计算
/// </summary>
public static class Math
{
    /// <summary>
    /// 从 b 指向 a 的向量的角度（0度向右，逆时针，可直接作为 z 轴旋转）
    /// </summary>
    public static float GetVecotrIncludedAngle(Vector2 a, Vector2 b)
    {
        Vector2 v = a - b;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
}
