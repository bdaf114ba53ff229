/*
 * Turns the three mouse buttons into touches and raises static start and end events. Update only
 * runs once the singleton exists, so nothing fires until GetInstance or GetTouchCount has been
 * called. Each button has at most one touch open at a time, kept in touchDic until it ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触碰管理：把鼠标按键作为触碰，发出触碰开始与结束事件（编辑器中放置、框选使用）
/// </summary>
public class XTouch : MonoBehaviour
{
    public delegate void D_Touch(TouchInfo ti);
    /// <summary>触碰开始</summary>
    public static event D_Touch E_TouchStart;
    /// <summary>触碰结束</summary>
    public static event D_Touch E_TouchEnd;

    private static XTouch instance;
    /// <summary>正在进行的触碰 鼠标键 -> 触碰信息</summary>
    private Dictionary<int, TouchInfo> touchDic = new Dictionary<int, TouchInfo>();

    public static XTouch GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("XTouch");
            // Survives scene loads, so open touches and subscribers carry over.
            DontDestroyOnLoad(go);
            instance = go.AddComponent<XTouch>();
        }
        return instance;
    }

    /// <summary>
    /// 当前触碰数量
    /// </summary>
    public static int GetTouchCount()
    {
        return GetInstance().touchDic.Count;
    }

    void Update()
    {
        for (int button = 0; button < 3; button++)
        {
            // Button 0, 1 and 2 (left, right, middle) become ids -1, -2 and -3. The dictionary is
            // still keyed by the button index.
            int id = -1 - button;
            if (Input.GetMouseButtonDown(button) && !touchDic.ContainsKey(button))
            {
                TouchInfo ti = new TouchInfo(id, Input.mousePosition);
                touchDic.Add(button, ti);
                if (E_TouchStart != null)
                {
                    E_TouchStart(ti);
                }
            }
            else if (touchDic.ContainsKey(button) && (Input.GetMouseButtonUp(button) || !Input.GetMouseButton(button)))
            {
                TouchInfo ti = touchDic[button];
                touchDic.Remove(button);
                if (E_TouchEnd != null)
                {
                    E_TouchEnd(ti);
                }
            }
        }
    }
}
