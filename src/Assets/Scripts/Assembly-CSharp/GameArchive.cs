/*
 * Stores a game's archive through InternalData under a key built from the load mode (or an
 * override) and the extended game id. Load and Clear use the same key. Saving also stamps the
 * current time into the game's slot list, writes a file copy on PC, and may send the same JSON to
 * the server. The Save, Clear and Load overloads that take GameData do nothing, or return null,
 * for null or empty game data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>游戏存档类</summary>
public class GameArchive
{
    /// <summary>存档负责储存的键值</summary>
    public const string KEY = "[GameArchive]";

    /// <summary>是否使用服务器存档</summary>
    public static bool useServerSave = false;

    /// <summary>服务器存档数组对象</summary>
    public class ServerSaveDataArray
    {
        /// <summary>存档数据数组</summary>
        public ServerSaveData[] ssds;

        public ServerSaveDataArray()
        {
        }
    }

    /// <summary>服务器存档对象</summary>
    public class ServerSaveData
    {
        /// <summary>关键词</summary>
        public string key;

        /// <summary>JSON</summary>
        public string json;

        public ServerSaveData()
        {
        }
    }
    /// <summary>保存存档</summary>
    public static void Save()
    {
        Save(GameData.GetInstance());
    }
    /// <summary>存档ID字符串</summary>
    public static string GetKey(GameLoadInfo.GameLoadMode glm,ExtendedGameInfoData egid)
    {
        // Example: a load mode whose name is X and an id of 7 give "[GameArchive][X]7".
        return KEY + "[" + glm.ToString() + "]" + egid.id;
    }
    /// <summary>存档ID字符串</summary>
    public static string GetKey(GameData gd)
    {
        // A non-null GameArchiveKey replaces the load-mode segment, so the same game can be stored
        // under a custom slot name instead of its mode.
        if (gd.GameArchiveKey != null)
        {
            return KEY + "[" + gd.GameArchiveKey + "]" + gd.egid.id;
        }
        return GetKey(gd.Gli.loadMode,gd.egid);
    }

    /// <summary>保存</summary>
    public static void Save(GameData gd)
    {
        if (gd == null || gd.IsNullData())
        {
            return;
        }
        // A negative index means no slot is in use. Otherwise the slot's label becomes the save
        // time, and the slot list is written before the archive itself.
        if (gd.gameArchiveIndex >= 0)
        {
            gd.gameArchiveDataArray.Save(gd.gameArchiveIndex, DateTime.Now.ToString());
            GameArchiveArray.Save(gd, gd.gameArchiveDataArray);
        }
        Debug.Log("保存存档 - " + gd.gid.name + "-" + GetKey(gd));
        // InternalData.Save returns the JSON it stored, and that string is reused for the server
        // copy below.
        string json = InternalData.Save(GetKey(gd), gd.Gad);
        if (Data.GamePlatform == GamePlatform.PC)
        {
            FileManager.WriterObject(Data.GameArchiveSavePath+"/GameArchiveData.gad", gd.Gad);
        }
        // Server sync needs the static flag to be on and Gad.time to be at least 600; below that,
        // the archive is kept only locally.
        if (useServerSave && gd.Gad.time>=600)
        {
            Debug.Log("服务器存档同步");
            ServerSave(GetKey(gd), json);
        }
    }

    /// <summary>服务器存档</summary>
    public static void ServerSave(string key, string json)
    {
        // Without a signed-in user there is no user ID to attach, so nothing is sent.
        if (User.GetUserInfo() == null)
        {
            return;
        }
        JsonTI j = new JsonTI();
        j.type = "<SAVE>";
        j.ssd = new ServerSaveData();
        j.ssd.key = key;
        j.ssd.json = json;
        j.userID = User.GetUserID();
        ClientControl.Send(j);
    }

    /// <summary>清除存档</summary>
    public static void Clear(GameData gd)
    {
        if (gd == null || gd.IsNullData())
        {
            return;
        }
        Debug.Log("清除存档 - " + gd.gid.name + "-" + GetKey(gd));
        InternalData.Clear(GetKey(gd));
    }
    /// <summary>载入存档</summary>
    public static GameArchiveData Load(GameData gd)
    {
        if (gd == null || gd.IsNullData())
        {
            return null;
        }
        Debug.Log("载入存档 - " + gd.gid.name + "-" + GetKey(gd));
        GameArchiveData gad = InternalData.Load<GameArchiveData>(GetKey(gd));
        return gad;
    }
    public static GameArchiveData Load(GameLoadInfo.GameLoadMode glm, ExtendedGameInfoData egid)
    {
        if (egid == null)
        {
            return null;
        }
        GameArchiveData gad = InternalData.Load<GameArchiveData>(GetKey(glm,egid));
        return gad;
    }

    /// <summary>检查存档是否存在</summary>
    public static bool ArchiveIsExists(string key)
    {
        // Only the prefix is added here, so the caller must pass the "[mode]id" part that GetKey
        // would otherwise build.
        return InternalData.IsExists(KEY+key);
    }
}
