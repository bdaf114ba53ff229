/*
 * Keeps the process-wide list of Key bindings and persists it through PlayerPrefs. GetInstance
 * creates the single manager and fills it with Load. Load either builds two default ten-slot keys
 * and saves them, or reads the '&'-joined list of key names under "[KeyManager]" and loads each
 * Key by name. Save writes each Key under its own entry and then writes the name list. Stored data
 * is read only when both the list entry and the "[InitKeyManager]" entry exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyManager
{
    public const string SAVE_NAME = "[KeyManager]";
    public const string SAVE_NAME_INIT = "[InitKeyManager]";
    private static KeyManager instance;

    public List<Key> list = new List<Key>();

    public static KeyManager GetInstance()
    {
        if (instance == null)
        {
            // The instance is assigned before Load runs because Load and the methods it calls use
            // GetInstance again. Calling Load first would recurse without end.
            instance = new KeyManager();
            Load();
        }
        return instance;
    }
    /// <summary>
    /// 判断位置上的Key是否存在
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static bool keyExist(int index)
    {
        // A negative index is treated as 0, so any negative value gives true whenever the list
        // holds at least one key.
        if (index < 0)
        {
            index = 0;
        }

        if (index >= GetInstance().list.Count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// With addToList set to false, the key is named but not kept by the manager.
    /// </summary>
    public static Key CreateKey(string name, KeyCodeArray[] KeyCodeArray, bool addToList = true)
    {
        Key key = new Key(KeyCodeArray);
        if (addToList)
        {
            GetInstance().list.Add(key);
        }

        SetKeyName(key, name);
        return key;
    }

    public static void DeleteKey(int index)
    {
        GetInstance().list.RemoveAt(index);
    }



    public static void Load()
    {
        // If either entry is missing, the manager goes back to the defaults, and the Save that
        // follows writes both entries again.
        if (!PlayerPrefs.HasKey(SAVE_NAME) || !PlayerPrefs.HasKey(SAVE_NAME_INIT))
        {
            CreateKey("按键1", new KeyCodeArray[] {new KeyCodeArray(KeyCode.W),
                                                    new KeyCodeArray(KeyCode.S),
                                                    new KeyCodeArray(KeyCode.A),
                                                    new KeyCodeArray(KeyCode.D),
                                                    new KeyCodeArray(KeyCode.J),
                                                    new KeyCodeArray(KeyCode.I),
                                                    new KeyCodeArray(KeyCode.O),
                                                    new KeyCodeArray(KeyCode.R),
                                                    new KeyCodeArray(KeyCode.K),
                                                    new KeyCodeArray(KeyCode.N)}, true);


            CreateKey("按键2", new KeyCodeArray[] {  new KeyCodeArray(KeyCode.UpArrow),
                                                     new KeyCodeArray(KeyCode.DownArrow),
                                                     new KeyCodeArray(KeyCode.LeftArrow),
                                                     new KeyCodeArray(KeyCode.RightArrow),
                                                     new KeyCodeArray(KeyCode.Keypad1),
                                                     new KeyCodeArray(KeyCode.Keypad5),
                                                     new KeyCodeArray(KeyCode.Keypad6),
                                                     new KeyCodeArray(KeyCode.Keypad4),
                                                     new KeyCodeArray(KeyCode.Keypad2),
                                                     new KeyCodeArray(KeyCode.Keypad3)}, true);
            Save();
            Debug.Log("创建Key");
        }
        else
        {
            Debug.Log("读取Key");
            string[] kcArray = PlayerPrefs.GetString(SAVE_NAME).Split('&');
            for (int i = 0; i < kcArray.Length; i++)
            {
                Key newKey = Key.Load(kcArray[i]);
                if (newKey != null)
                {
                  
                    //老版重置内建按键
                    if (i == 0 && newKey.kcaArray != null && newKey.kcaArray.Length < 10)
                    {
                        // Only the first stored key is checked. If it has fewer than ten slots,
                        // both entries are deleted and Load runs again, which then takes the
                        // default branch. The return stops the outer loop from adding the
                        // remaining stored keys.
                        Debug.Log("重新载入按键");
                        PlayerPrefs.DeleteKey(SAVE_NAME);
                        PlayerPrefs.DeleteKey(SAVE_NAME_INIT);
                        Load();
                        return;

                    }
                    // The key is added to the list before it is named, in the same order CreateKey
                    // uses.
                    GetInstance().list.Add(newKey);
                    SetKeyName(newKey, kcArray[i]);


                }
            }
        }
    }

    public static void Save()
    {
        string reString = string.Empty;

        for (int i = 0; i < GetInstance().list.Count; i++)
        {
           
            GetInstance().list[i].Save();
            // Names are joined with '&' and no trailing separator, for example "按键1&按键2".
            if (i == GetInstance().list.Count - 1)
            {
                reString += GetInstance().list[i].Name;
            }
            else
            {
                reString += GetInstance().list[i].Name + "&";
            }
        }

        PlayerPrefs.SetString(SAVE_NAME, reString);

        // The init entry keeps the first name list ever saved; later saves only change
        // "[KeyManager]".
        if (!PlayerPrefs.HasKey(SAVE_NAME_INIT))
        {
            PlayerPrefs.SetString(SAVE_NAME_INIT, reString);
        }
    }
    public static void SetKeyName(Key key, string name)
    {
        // On a clash the name gets "_" plus a counter and the scan is reset, so suffixes stack: if
        // "A" is taken it becomes "A_1", and if "A_1" is also taken the next try is "A_1_2".
        int index = 1;
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (name == GetInstance().list[i].Name)
            {
                name += "_" + index;
                index++;
                i = 0;
            }
        }
        key.Name = name;
    }
}
