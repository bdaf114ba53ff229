/*
 * Instantiates prefabs loaded by Resources path; CreateUI defaults the parent to the first Canvas
 * found in the scene and creates one with only RectTransform and Canvas if none exists.
 */
using UnityEngine;

/// <summary>
/// 物体创建：按 Resources 路径实例化预制体
/// </summary>
public static class OBJ
{
    /// <summary>
    /// 实例化预制体，放在 parent 下
    /// </summary>
    public static GameObject Create(string path, Transform parent = null)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("找不到预制体：" + path);
            // Logs and returns null, so callers must handle a missing prefab.
            return null;
        }
        GameObject go = Object.Instantiate(prefab, parent);
        // Copying the prefab name drops the "(Clone)" suffix Unity adds on instantiation.
        go.name = prefab.name;
        return go;
    }

    /// <summary>
    /// 实例化界面预制体，没有 parent 时放在场景的界面画布下（没有画布则创建）
    /// </summary>
    public static GameObject CreateUI(string path, Transform parent = null)
    {
        if (parent == null)
        {
            parent = GetCanvas().transform;
        }
        return Create(path, parent);
    }

    /// <summary>
    /// 场景中的界面画布
    /// </summary>
    public static Canvas GetCanvas()
    {
        Canvas canvas = Object.FindObjectOfType<Canvas>();
        if (canvas == null)
        {
            GameObject go = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas = go.GetComponent<Canvas>();
        }
        return canvas;
    }
}
