/*
 * Stores objects keyed by FileInfo for the current game data. GetInstance creates the singleton on
 * first use and binds it to GameData's instance. On later calls it empties the store when the
 * bound GameData's gid full path differs from the current one.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceDataManager
{
    private GameData gd;
    public static ResourceDataManager instance;
    private Dictionary<FileInfo, object> dic = new Dictionary<FileInfo, object>();

    public static ResourceDataManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ResourceDataManager();
        }

        if (instance.gd == null)
        {
            instance.gd = GameData.GetInstance();
        }
        else
        {
            if (instance.gd.gid.GetFileFullPath() != GameData.GetInstance().gid.GetFileFullPath())
            {
                instance.dic.Clear();
            }
        }

        return instance;
    }

    public T Get<T>(FileInfo fi)
    {
        return default(T);
    }

    public void Add(FileInfo fi, object value)
    {
        // Throws on a repeated key. FileInfo compares by reference, so two objects for one path
        // are separate keys.
        dic.Add(fi, value);
    }
}
