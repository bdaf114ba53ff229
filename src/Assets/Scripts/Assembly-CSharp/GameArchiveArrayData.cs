/*
 * Holds three slot labels. Create fills each empty label with a numbered placeholder, and Save
 * overwrites one label by index.
 */
using UnityEngine;
public class GameArchiveArrayData
{
    public string[] keys = new string[3];
    public GameArchiveArrayData()
    { }
    /// <summary>创建对象</summary>
    public static GameArchiveArrayData Create()
    {
        GameArchiveArrayData garad = new GameArchiveArrayData();
        for (int i = 0; i < garad.keys.Length; i++)
        {
            if (garad.keys[i] == null || garad.keys[i] == string.Empty)
            {
                garad.keys[i] = "空存档[" + i + "]";
            }
        }
        return garad;
    }
    /// <summary>保存时间key</summary>
    public void Save(int index, string key)
    {
        // An index at or past the array length is ignored, and the labels stay unchanged.
        if (keys.Length > index)
        {
            keys[index] = key;
        }
    }
}
