/*
 * Holds key bindings and turns them to and from strings for PlayerPrefs. A KeyCodeArray is a group
 * of KeyCodes written as names joined by '&'. A Key is an array of such groups, one per control
 * slot, joined by '|', so a Key string looks like "W|S|A&LeftShift". Key.Save stores that string
 * under "[Key]" plus the key's name, and Key.Load reads it back through StringToKey, which splits
 * on '|' and passes each part to StringToKeyCodeArray. KeyCodeArray also polls XInput for the
 * press state of its keys.
 */
using UnityEngine;

public class KeyCodeArray
{
    public KeyCode[] keyCode;

    public KeyCodeArray()
    {

    }
    public KeyCodeArray(params KeyCode[] keyCode)
    {
        this.keyCode = keyCode;
    }

    /// <summary>
    /// Parses a string such as "W&amp;LeftShift" into [W, LeftShift] by comparing each
    /// '&amp;'-separated token with the name of every KeyCode value. The result has one entry per
    /// token, so an empty string still yields one entry.
    /// </summary>
    public static KeyCodeArray StringToKeyCodeArray(string keyCodeString)
    {

        string[] keyCodes = keyCodeString.Split('&');
        KeyCode[] kcArray = new KeyCode[keyCodes.Length];
        for (int i = 0; i < keyCodes.Length; i++)
        {
            // A token that matches no KeyCode name stays KeyCode.None, so an unknown name does not
            // throw; it just leaves that position unbound.
            kcArray[i] = KeyCode.None;

            foreach (KeyCode item in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (item.ToString() == keyCodes[i])
                {
                    kcArray[i] = item;
                    break;
                }
            }

        }

        return new KeyCodeArray(kcArray);

    }

    public string KeyCodeArrayToString()
    {

        return KeyCodeArrayToString(this);

    }

    /// <summary>
    /// Inverse of StringToKeyCodeArray: names are joined by '&amp;' with no trailing separator, so
    /// [J, K] gives "J&amp;K", and an empty array gives an empty string.
    /// </summary>
    public static string KeyCodeArrayToString(KeyCodeArray keyCodeArray)
    {
        string s = string.Empty;

        for (int i = 0; i < keyCodeArray.keyCode.Length; i++)
        {
            if (i == keyCodeArray.keyCode.Length - 1)
            {
                s += keyCodeArray.keyCode[i].ToString();
            }
            else
            {
                s += keyCodeArray.keyCode[i].ToString() + "&";
            }

        }

        return s;

    }

    /// <summary>
    /// 获取键位的输入状态 用于人不设置异常的键对外显示
    /// </summary>
    /// <returns></returns>
    public int InputState_IC()
    {
        // Checks each bound key in order, and for each key tests state 2, then 0, then 1. The
        // first match ends the search, so an earlier key hides later ones. Returns -1 when the
        // array is null or nothing matches. The checks go through XInput.IsPressKey.
        if (keyCode == null) return -1;
        for (int i = 0; i < keyCode.Length; i++)
        {
            if (XInput.IsPressKey(keyCode[i], 2))
            {
                return 2;
            }
            if (XInput.IsPressKey(keyCode[i], 0))
            {
                return 0;
            }
            if (XInput.IsPressKey(keyCode[i], 1))
            {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// 获取键位的输入状态
    /// </summary>
    /// <returns></returns>
    public int InputState()
    {
        // Same order of checks as InputState_IC (2, then 0, then 1 for each key, and -1 if none
        // match), but through XInput.IsPressKey_Control.
        if (keyCode == null) return -1;
        for (int i = 0; i < keyCode.Length; i++)
        {
            if (XInput.IsPressKey_Control(keyCode[i], 2))
            {
                return 2;
            }
            if (XInput.IsPressKey_Control(keyCode[i], 0))
            {
                return 0;
            }
            if (XInput.IsPressKey_Control(keyCode[i], 1))
            {
                return 1;
            }
        }
        return -1;
    }

}

public  class Key 
{
    public const string SAVE_PREFIX = "[Key]";
   
    public KeyCodeArray[] kcaArray;
    string name = "Key";
    /// <summary>
    /// With a null argument the key gets eight slots, each holding a single default KeyCode, which
    /// is KeyCode.None. Otherwise the given array reference is kept as is.
    /// </summary>
    public Key(KeyCodeArray[] KeyCodeArray)
    {
        if (KeyCodeArray == null)
        {
            kcaArray = new KeyCodeArray[]
        {
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1]),
            new KeyCodeArray(new KeyCode[1])
        };
        }
        else
        {
            kcaArray = KeyCodeArray;
        }
        
       
    }
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// 获取控制信号
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ControlKey GetControlKey(int index)
    {
        // A plain cast of the slot index to ControlKey, with no range check.
        return (ControlKey)index;
    }

    /// <summary>
	/// 获取按键名
	/// </summary>
	public string GetKeyCodeName(int index)
    {
        // An empty slot array gives "Null". An out-of-range index is clamped, so with 10 slots
        // index 12 reads slot 9 and index -3 reads slot 0. Only the first KeyCode of the slot is
        // named.
        if (kcaArray.Length <= 0)
        {
            return "Null";
        }
        if (index >= kcaArray.Length)
        {
            index = kcaArray.Length - 1;
        }
        if (index < 0)
        {
            index = 0;
        }
        KeyCodeArray keyCodeArray = kcaArray[index];
        if (keyCodeArray != null)
        {
            if (keyCodeArray.keyCode.Length>0)
            {
                return keyCodeArray.keyCode[0].ToString();

            }
        }
        return "Null";
    }

    /// <summary>
    /// Joins each slot's '&amp;' string with '|', so slots [W], [S] and [A, LeftShift] give
    /// "W|S|A&amp;LeftShift".
    /// </summary>
    public string KeyToString()
    {
        string s = string.Empty;
        for (int i = 0; i < kcaArray.Length; i++)
        {
            if (i == kcaArray.Length - 1)
            {
                s += kcaArray[i].KeyCodeArrayToString();
            }
            else
            {
                s += kcaArray[i].KeyCodeArrayToString() + "|";
            }
        }
        return s;
    }

    /// <summary>
    /// Rebuilds a Key from KeyToString output, with one slot per '|' part. The result keeps the
    /// default name "Key" until a caller renames it.
    /// </summary>
    public static Key StringToKey(string str)
    {
        string[] kcaString = str.Split('|');
        KeyCodeArray[] keyCodeArray = new KeyCodeArray[kcaString.Length];

        for (int i = 0; i < kcaString.Length; i++)
        {
            keyCodeArray[i] = KeyCodeArray.StringToKeyCodeArray(kcaString[i]);
        }
        return new Key(keyCodeArray);
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // The PlayerPrefs entry is keyed by the name, so Load must be given the name the key had
        // when it was saved.
        string key = SAVE_PREFIX + name;
        PlayerPrefs.SetString(key, this.KeyToString());
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Key Load(string name)
    {
        // Returns null and logs an error when no entry exists for the name. KeyManager.Load skips
        // such nulls.
        string key = SAVE_PREFIX + name;
        if (PlayerPrefs.HasKey(key))
        {
            return StringToKey(PlayerPrefs.GetString(key));
        }
        else
        {
            Debug.LogError("一个空的Key");
            return null;
        }

    }
}
