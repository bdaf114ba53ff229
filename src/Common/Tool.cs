/*
 * Stateless helpers used across the game; the only shared state is the JSON settings used for deep
 * copies. Angle helpers put 0 degrees pointing up, grid helpers scale by GridData sizes, and the
 * array helpers never modify the array they are given.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 常用工具
/// </summary>
public static class Tool
{
    #region ID
    /// <summary>
    /// 新的 GUID 字符串，format 同 Guid.ToString（"N" 为不带横线）
    /// </summary>
    public static string GetGuid(string format = null)
    {
        // A null format gives the default hyphenated form; GetID uses "N" for 32 hex digits
        // without hyphens.
        return Guid.NewGuid().ToString(format);
    }

    /// <summary>
    /// 新的唯一ID
    /// </summary>
    public static string GetID()
    {
        return GetGuid("N");
    }
    #endregion

    #region 对象与数组
    /// <summary>
    /// Auto type names keep derived types in base-typed members, Replace builds fresh collections
    /// instead of appending to constructor defaults, and reference loops are skipped rather than
    /// thrown.
    /// </summary>
    private static JsonSerializerSettings copySettings = new JsonSerializerSettings()
    {
        ContractResolver = XJson.resolver,
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    /// <summary>
    /// 深拷贝对象
    /// </summary>
    public static object CopyOjbect(object obj)
    {
        // Strings, types, primitives and enums are returned as they are. Everything else is copied
        // by a JSON round trip through its runtime type, so only members the XJson resolver
        // serializes are carried over.
        if (obj == null || obj is string || obj is Type || obj.GetType().IsPrimitive || obj.GetType().IsEnum)
        {
            return obj;
        }
        string json = JsonConvert.SerializeObject(obj, obj.GetType(), copySettings);
        return JsonConvert.DeserializeObject(json, obj.GetType(), copySettings);
    }

    /// <summary>
    /// 数组末尾添加一个对象，返回新数组
    /// </summary>
    public static T[] ArrayAddObject<T>(T[] array, T obj)
    {
        if (array == null)
        {
            array = new T[0];
        }
        // Example: [a, b] plus c gives a new [a, b, c]; a null array is treated as empty.
        T[] newArray = new T[array.Length + 1];
        Array.Copy(array, newArray, array.Length);
        newArray[array.Length] = obj;
        return newArray;
    }

    /// <summary>
    /// 从数组中删除对象，返回新数组
    /// </summary>
    public static T[] ArrayDeleteObject<T>(T[] array, T obj)
    {
        if (array == null)
        {
            return new T[0];
        }
        // Only the first match is removed: [a, b, c] without b copies a, then c shifted down one
        // place, giving [a, c]. When nothing matches, the same array instance comes back.
        int index = Array.IndexOf(array, obj);
        if (index < 0)
        {
            return array;
        }
        T[] newArray = new T[array.Length - 1];
        Array.Copy(array, 0, newArray, 0, index);
        Array.Copy(array, index + 1, newArray, index, array.Length - index - 1);
        return newArray;
    }
    #endregion

    #region 信息标记
    /// <summary>
    /// 获取类型中名为 name 的成员（枚举值、变量等）的 [Info]
    /// </summary>
    public static InfoAttribute GetInfoAttribute(Type type, string name)
    {
        MemberInfo[] mis = type.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
        for (int i = 0; i < mis.Length; i++)
        {
            // The first member with [Info] wins, which matters when name matches several
            // overloads.
            InfoAttribute ia = (InfoAttribute)Attribute.GetCustomAttribute(mis[i], typeof(InfoAttribute), false);
            if (ia != null)
            {
                return ia;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取值（如枚举值）所属类型中名为 name 的成员的 [Info]
    /// </summary>
    public static InfoAttribute GetInfoAttribute(object value, string name)
    {
        // Example: for an enum value, pass the value and its member name to read the attribute on
        // that enum member.
        return GetInfoAttribute(value.GetType(), name);
    }
    #endregion

    #region 字符串
    /// <summary>
    /// 按字符分割，字符串中没有该字符时返回空数组
    /// </summary>
    public static string[] SplitString(string str, char c)
    {
        if (string.IsNullOrEmpty(str) || str.IndexOf(c) < 0)
        {
            // A string without the separator gives an empty array rather than a one-element array.
            return new string[0];
        }
        return str.Split(c);
    }

    /// <summary>
    /// 按字符分割并转为整数（如 "1920x1080"），无法转换时返回 null
    /// </summary>
    public static int[] SplitStringToInt(string str, char c)
    {
        string[] ss = SplitString(str, c);
        int[] values = new int[ss.Length];
        for (int i = 0; i < ss.Length; i++)
        {
            // Example: "1920x1080" with 'x' gives [1920, 1080], but "1920x" fails on the empty
            // part and returns null; a string with no 'x' gives an empty array.
            if (!int.TryParse(ss[i].Trim(), out values[i]))
            {
                return null;
            }
        }
        return values;
    }

    /// <summary>
    /// 按键显示名
    /// </summary>
    public static string GetKeyCodeName(KeyCode kc)
    {
        switch (kc)
        {
            case KeyCode.UpArrow: return "↑";
            case KeyCode.DownArrow: return "↓";
            case KeyCode.LeftArrow: return "←";
            case KeyCode.RightArrow: return "→";
        }
        string name = kc.ToString();
        if (name.StartsWith("Alpha"))
        {
            // Number keys such as Alpha1 become "1"; other keys use the enum name.
            return name.Substring(5);
        }
        return name;
    }
    #endregion

    #region 角度与向量
    /// <summary>
    /// 角度转方向（0度向上，顺时针）
    /// </summary>
    public static Vector2 AngleToVector(float angle)
    {
        float r = angle * Mathf.Deg2Rad;
        // Example: 0 gives (0, 1), pointing up, and 90 gives (1, 0), pointing right, so angles run
        // clockwise.
        return new Vector2(Mathf.Sin(r), Mathf.Cos(r));
    }

    /// <summary>
    /// 角度转方向（0度向上，逆时针，与旋转角一致）
    /// </summary>
    public static Vector2 AngleToVector_New(float angle)
    {
        float r = angle * Mathf.Deg2Rad;
        // Mirrors x: 90 gives (-1, 0), pointing left, matching a counterclockwise z rotation.
        return new Vector2(-Mathf.Sin(r), Mathf.Cos(r));
    }

    /// <summary>
    /// from 指向 to 的角度（0度向上，逆时针，可直接作为 z 轴旋转）
    /// </summary>
    public static float VectorToAngle(Vector2 from, Vector2 to)
    {
        Vector2 v = to - from;
        // Inverse of AngleToVector_New: a target to the left gives 90 and one to the right gives
        // -90; results fall between -180 and 180.
        return Mathf.Atan2(-v.x, v.y) * Mathf.Rad2Deg;
    }
    #endregion

    #region 网格与坐标
    /// <summary>
    /// 网格坐标转世界坐标
    /// </summary>
    public static Vector2 GridPosToWorldPos(Vector2 gridPos)
    {
        Vector2 gs = GridData.InitGridSize;
        return new Vector2(gridPos.x * gs.x, gridPos.y * gs.y);
    }

    public static Vector3 GridPosToWorldPos(Vector3 gridPos)
    {
        Vector2 gs = GridData.InitGridSize;
        return new Vector3(gridPos.x * gs.x, gridPos.y * gs.y, gridPos.z);
    }

    /// <summary>
    /// 世界坐标对齐到网格
    /// </summary>
    public static Vector2 WorldPosToGridWorldPos(Vector2 pos)
    {
        Vector2 gs = GridData.GridSize;
        // Rounds to the nearest grid point: with grid size (1, 1), (2.6, -0.4) becomes (3, 0);
        // Mathf.Round sends exact halves to the even number.
        return new Vector2(Mathf.Round(pos.x / gs.x) * gs.x, Mathf.Round(pos.y / gs.y) * gs.y);
    }

    /// <summary>
    /// 屏幕坐标转为对齐网格的世界坐标
    /// </summary>
    public static Vector2 ScreenPosToGridWorldPos(Vector2 screenPos)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
        return WorldPosToGridWorldPos(pos);
    }

    /// <summary>
    /// 两个角点构成的矩形
    /// </summary>
    public static Rect CreateRect(Vector2 a, Vector2 b)
    {
        // The corners may be given in any order; Min and Max normalise them.
        return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }
    #endregion

    #region 大小
    /// <summary>
    /// 保持比例缩放 size 使其铺满 target
    /// </summary>
    public static Vector2 SizeScaleTo(Vector2 size, Vector2 target)
    {
        if (size.x <= 0 || size.y <= 0)
        {
            return target;
        }
        // The larger ratio makes the result cover target, so one side may overshoot: size (100,
        // 50) scaled to (200, 200) uses factor 4 and gives (400, 200); a non-positive size returns
        // target.
        float s = Mathf.Max(target.x / size.x, target.y / size.y);
        return size * s;
    }

    /// <summary>
    /// 保持图片比例放入 size 中的大小
    /// </summary>
    public static Vector2 GetSpriteSize(Sprite sprite, Vector2 size)
    {
        if (sprite == null || sprite.rect.width <= 0 || sprite.rect.height <= 0)
        {
            return size;
        }
        // The smaller ratio fits the sprite inside size: a 100 by 50 sprite in (200, 200) scales
        // by 2 to (200, 100).
        float s = Mathf.Min(size.x / sprite.rect.width, size.y / sprite.rect.height);
        return new Vector2(sprite.rect.width * s, sprite.rect.height * s);
    }

    /// <summary>
    /// 界面 rt 在 root 中的本地坐标
    /// </summary>
    public static Vector2 GetUILocalPos(RectTransform root, RectTransform rt)
    {
        // Converts rt's world position into root's local space.
        return root.InverseTransformPoint(rt.position);
    }
    #endregion

    #region 系统
    /// <summary>
    /// 用系统的文件浏览器打开文件夹
    /// </summary>
    public static void OpenFolder(string path)
    {
        if (!System.IO.Directory.Exists(path))
        {
            Debug.LogError("文件夹不存在：" + path);
            return;
        }
        try
        {
            // UseShellExecute lets the operating system shell open the folder in its file browser;
            // failures are logged instead of thrown.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.GetFullPath(path)) { UseShellExecute = true });
        }
        catch (Exception e)
        {
            Debug.LogError("无法打开文件夹：" + e.Message);
        }
    }
    #endregion
}
