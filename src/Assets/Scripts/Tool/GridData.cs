/*
 * Holds the snap grid size as static state. Both GridSize and InitGridSize start from
 * Data.GridSize. Assigning GridSize raises E_OnSetGridSize with the new size, while InitGridSize
 * keeps the size of one level cell.
 */
using UnityEngine;

/// <summary>
/// 网格数据
/// </summary>
public class GridData
{
    public delegate void D_OnSetGridSize(Vector2 size);

    /// <summary>
    /// 设置网格大小
    /// </summary>
    public static event D_OnSetGridSize E_OnSetGridSize;

    /// <summary>
    /// 初始网格大小（关卡一格的大小）
    /// </summary>
    public static Vector2 InitGridSize = Data.GridSize;

    private static Vector2 gridSize = Data.GridSize;

    /// <summary>
    /// 当前对齐网格大小
    /// </summary>
    public static Vector2 GridSize
    {
        get
        {
            return gridSize;
        }
        set
        {
            gridSize = value;
            // Raised on every assignment, even when the new size equals the old one.
            if (E_OnSetGridSize != null)
            {
                E_OnSetGridSize(value);
            }
        }
    }
}
