/*
 * Stores and reads values in Unity PlayerPrefs under a string key, turning each value into a JSON
 * string with XJson on save and back on load. Save logs a storage error and still returns the
 * JSON, while Load logs failures and returns default(T), as it also does for a missing key.
 */
using UnityEngine;

public class InternalData
{
    /// <summary>
    /// 保存内部数据
    /// </summary>
    /// <param name="name">名字</param>
    /// <param name="value">要保存的值</param>
    /// <returns></returns>
    public static string Save(string name, object value)
    {
        // Serialization runs outside the try, so an exception from XJson.ToJson reaches the caller
        // instead of being logged.
        string json = XJson.ToJson(value, false);
        try
        {
            // PlayerPrefs keeps the value in memory until it is written to disk by
            // PlayerPrefs.Save or on a normal quit.
            PlayerPrefs.SetString(name, json);
        }
        catch (System.Exception e)
        {
            Debug.LogError("SaveInternalDataError:" + e.Message);
        }
        return json;
    }
    

    /// <summary>
    /// 删除内部数据
    /// </summary>
    /// <param name="name">名称</param>
    public static void Delete( string name)
    {
        // Acts the same as Clear: the key is removed only when it exists.
        if (IsExists(name))
        {
            PlayerPrefs.DeleteKey(name);
        }
    }
    /// <summary>
    /// 清除内部数据
    /// </summary>
    /// <param name="key">键名</param>
    public static void Clear(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
    /// <summary>
    /// 判断是否存在
    /// </summary>
    /// <param name="key">键名</param>
    /// <returns></returns>
    public static bool IsExists(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 加载内部数据
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <param name="name">名字</param>
    /// <returns></returns>
    public static T Load<T>(string name)
    {
        // default(T) is null for classes and zero for numbers, so when T is a value type a stored
        // zero looks the same as a missing key.
        T t = default(T);
        try
        {
            if (PlayerPrefs.HasKey(name))
            {
                t = XJson.ToObject<T>(PlayerPrefs.GetString(name));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("加载内部数据发生错误：" + e.Message);
        }

        return t;
    }
}
