/*
 * Data holders for game file and directory listings; GameFileInfo.GetData unwraps a stored JSON
 * string into the requested type.
 */
using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;


public class GameFileInfo
{
    public string path;
    public string updateTime;
    public string label;
    public ServerGameInfo sgi;
    public GameFileInfo()
    {

    }
    public string gidJson;
    public string egidJson;
    public string gadJson;
    /// <summary>
    /// Parses the text as a JsonData wrapper and converts its inner json only when its type equals
    /// T's simple class name. Null input, a type mismatch or any exception gives default(T), and
    /// exceptions are logged.
    /// </summary>
    public T GetData<T>(string jsonData)
    {
        T data = default(T);
        try
        {
            if (jsonData == null)
            {
                return data;
            }
            JsonData json = XJson.ToObject<JsonData>(jsonData);
            if (json != null)
            {
                if (json.type == typeof(T).Name)
                {
                    data = GameEditor.JsonToData<T>(json.json);
                }
                return data;
            }
            return data;
        }
        catch (Exception e)
        {
            Debug.Log("获取JsonData发生错误！" + e.Message);
            return data;
        }
    }
}
//将GameFileInfo包装成字符 逐个读取GameFileInfo时速度太慢 使用压缩的处理方式
public class GameFileInfoArray
{
    public GameFileInfo[] gfis;
    public int maxCount;
    public int endIndex;
    public string[] RLA;
    public GameFileInfoArray()
    {

    }
}

public class GameDirectoryInfo
{
    public string fullPath;
    public GameDirectoryInfo()
    {
    }
    /// <summary>
    /// Turns backslashes into slashes before taking the file name without extension; null when
    /// fullPath is unset.
    /// </summary>
    public string GetName()
    {
        if (this.fullPath != null)
        {
            return Path.GetFileNameWithoutExtension(this.fullPath.Replace(@"\", "/"));
        }
        return null;
    }
}
public class GameDirectoryInfoArray
{
    public GameDirectoryInfo[] gdis;
    public GameDirectoryInfoArray()
    {
    }
}
