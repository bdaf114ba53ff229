/*
 * Provides game-wide constants, key bindings and storage folders, plus the screen resolution
 * setting. Every folder property builds its path on each read, under persistentDataPath on Android
 * and dataPath elsewhere, and creates the folder if it is missing, so reading one is enough to
 * make it exist. The resolution data is loaded lazily from InternalData under the key
 * "[ResolutionData]" and kept in a static cache. SetResolutionData saves that cache, and
 * SetResolution applies values to the screen, but only on PC.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

public class Data
{
    public static string GameFilePrefix         = "AG_";
    public static string GameFileSuffix         = ".AG";
    public static string GameFileSuffixName    = "AG";
    public static string UnitPath = "Unit";
    public static string QG = "123456789";

    public const double NullDouble              = 159753;
    public const float NullFloat                = 159753;
    public const int NullInteger                = 159753;

    /// <summary>
    /// 游戏本地文件保存地址
    /// </summary>
    public static string GameFilePath
    {
        get
        {
            // On Android, dataPath points into the installed application package, so files that
            // must be written go under persistentDataPath instead.
            string gamePath;

            if (Application.platform == RuntimePlatform.Android)
            {
                gamePath = Application.persistentDataPath + "/GameFile";
            }
            else
            {
                gamePath = Application.dataPath + "/GameFile";
            }
            // The folder is created on any read where it is missing, so callers can write into the
            // returned path at once.
            DirectoryInfo dii = new DirectoryInfo(gamePath);
            if (!dii.Exists)
            {
                dii.Create();
            }
            return gamePath;
        }
    }
    /// <summary>
    /// 游戏本地文件备份保存地址
    /// </summary>
    public static string GameFileBackupsPath
    {
        get
        {
            string gamePath;

            if (Application.platform == RuntimePlatform.Android)
            {
                gamePath = Application.persistentDataPath + "/GameFileBackups";
            }
            else
            {
                gamePath = Application.dataPath + "/GameFileBackups";
            }
            DirectoryInfo dii = new DirectoryInfo(gamePath);
            if (!dii.Exists)
            {
                dii.Create();
            }
            return gamePath;
        }
    }
    /// <summary>
    /// 游戏本地存档文件存储地址
    /// </summary>
    /// <returns></returns>
    public static string GameArchiveSavePath
    {
        get
        {
            string dataPath;
            if (Application.platform == RuntimePlatform.Android)
            {
                dataPath = Application.persistentDataPath + "/GameArchive";
            }
            else
            {
                dataPath = Application.dataPath + "/GameArchive";
            }
            DirectoryInfo di = new DirectoryInfo(dataPath);
            if (!di.Exists)
            {
                di.Create();
            }
            return dataPath;
        }
    }
    /// <summary>
    /// 默认游戏文件保存位置
    /// </summary>
    public static string GameFileSavePath
    {
        get
        {           
            // This folder is nested under GameFilePath, so reading it also creates the parent
            // GameFile folder first.
            string path = GameFilePath + "/" + "我的游戏";
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return path;
        }
    }
    /// <summary>
    /// 官方游戏文件保存位置
    /// </summary>
    public static string GameFilePath_Official
    {
        get
        {
            string path = GameFilePath + "/" + "官方" + "/" + "世界关卡";
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return path;
        }
    }
    /// <summary>
    /// 服务器下载游戏文件存储位置
    /// </summary>
    public static string ServerDownloadPath
    {
        get
        {
            string path = GameFilePath + "/" + "下载的游戏";
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return path;
        }
    }
    /// <summary>
    /// This folder sits beside GameFile rather than inside it, so reading GameFilePath does not
    /// create it.
    /// </summary>
    public static string ServerDownloadPath_DCF
    {
        get
        {
            string path;
            if (Application.platform == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath + "/DCF";
            }
            else
            {
                path = Application.dataPath + "/DCF";
            }
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return path;
        }
    }
    /// <summary>
    /// 编辑器内教程相关的游戏内容存放位置
    /// </summary>
    public static string GameWorldLevelSavePath
    {
        get
        {
            string path = GameFilePath + "/" + "编辑器教程相关";
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            return path;
        }
    }

    /// <summary>
    /// 获得当前的运行平台
    /// </summary>
    public static GamePlatform GamePlatform
    {
        get
        {
            // Android and iPhone count as Phone; every other RuntimePlatform, including the editor
            // platforms, counts as PC.
            if (Application.platform == RuntimePlatform.Android)
                return GamePlatform.Phone;
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                return GamePlatform.Phone;
            else
            {
                return GamePlatform.PC;
            }
        }
    }

    /// <summary>
    /// Static cache shared by GetResolutionData and SetResolutionData; it stays null until one of
    /// them runs.
    /// </summary>
    private static ResolutionData resolutionData;

    public static ResolutionData GetResolutionData()
    {
        if (resolutionData == null)
        {
            // Load gives default(T), which is null here, when the key is missing or reading the
            // stored JSON throws, so the default below also covers a broken entry.
            resolutionData = InternalData.Load<ResolutionData>("[ResolutionData]");

            if (resolutionData == null)
            {
                // Defaults to 1280 by 720 windowed; this default is not stored in PlayerPrefs
                // until SetResolutionData is called.
                resolutionData = new ResolutionData();
                resolutionData.width = 1280;
                resolutionData.height = 720;
                resolutionData.isFull = false;
            }
        }

        // On phones the cached object is overwritten on every call with the current screen
        // resolution in full screen, so any PC-style values loaded above are replaced here.
        if (GamePlatform != GamePlatform.PC)
        {
            resolutionData.width = UnityEngine.Screen.currentResolution.width;
            resolutionData.height = UnityEngine.Screen.currentResolution.height;
            resolutionData.isFull = true;
        }
        return resolutionData;
    }
    public static void SetResolution( ResolutionData rd)
    {
        SetResolution(rd.width, rd.height, rd.isFull);
    }
    /// <summary>
    /// Only PC changes the screen; on phones this does nothing. Screen.SetResolution is skipped
    /// when width, height and full-screen state already match, e.g. a 1280x720 windowed screen
    /// given (1280, 720, false) is left alone.
    /// </summary>
    public static void SetResolution( int width, int height, bool isFull)
    {
        if (GamePlatform == GamePlatform.PC)
        {
            if (Screen.width != width || Screen.height != height || Screen.fullScreen != isFull)
            {
                Screen.SetResolution(width, height, isFull);
            }
        
        }
    }

    /// <summary>
    /// Updates the cache and writes it to PlayerPrefs but does not touch the screen; call
    /// SetResolution as well to apply the values.
    /// </summary>
    public static void SetResolutionData( int width, int height, bool isFull)
    {
        if (resolutionData == null)
        {
            // Creating the cache here means a save made before any GetResolutionData call skips
            // loading the stored values, which are overwritten below anyway.
            resolutionData = new ResolutionData();
        }
        resolutionData.width = width;
        resolutionData.height = height;
        resolutionData.isFull = isFull;
        InternalData.Save("[ResolutionData]", resolutionData);
    }

    /// <summary>
    /// Plain public fields so that it round-trips through the JSON written by InternalData.
    /// </summary>
    public class ResolutionData
    {
        public int width;
        public int height;
        public bool isFull;

    }
    /// <summary>
    /// 获得游戏版本
    /// </summary>
    /// <returns></returns>
    public static float GetGameVer()
    {
        try
        {
            // Application.version must parse as a single number: "1.5" gives 1.5, while a
            // three-part version such as "1.5.2" throws and the catch returns 0.
            float ver = float.Parse(Application.version);
            return ver;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// One grid cell measures 0.64 on each axis; GridScale and MiniGridScale hold the same 0.64.
    /// </summary>
    public static Vector2 GridSize = new Vector2(0.64f, 0.64f);
    public static float GridScale = 0.64f;
    public static float MiniGridScale = 0.64f;

    /// <summary>
    /// 上
    /// </summary>
    public static KeyCode MoveUp = KeyCode.UpArrow;
    /// <summary>
    /// 下
    /// </summary>
    public static KeyCode MoveDown = KeyCode.DownArrow;
    /// <summary>
    /// 左
    /// </summary>
    public static KeyCode MoveLeft = KeyCode.LeftArrow;
    /// <summary>
    /// 右
    /// </summary>
    public static KeyCode MoveRight = KeyCode.RightArrow;
    /// <summary>
    /// 跳跃
    /// </summary>
    public static KeyCode Jump = KeyCode.W;

    public static Vector2 NullVector2 = new Vector2(10000, 10000);
    public static Vector3 NullVector3 = new Vector3(10000, 10000, 10000);

    public static bool isNewVer = false;

    public delegate bool D_Boolean();
    
    public delegate void D_Void();

    public const string C_BOX = "Box";
    public const string C_CIRCLE = "Circle";
    public const string C_POLYGON = "Polygon";
    public const string C_CAPSULE = "Capsule";

    /// <summary>
    /// Unit category names are plain strings, so they must be spelled exactly the same wherever
    /// they are compared.
    /// </summary>
    public const string TT_OBSTACLE = "Obstacle";
    public const string TT_MONSTER = "Monster";
    public const string TT_PLAYER = "Player";
    public const string TT_LOCALPLAYER = "LocalPlayer";
    public const string TT_HOSTPLAYER = "HostPlayer";
    public const string TT_INITUNIT = "InitUnit";
    public const string TT_SPECIAL = "Special";
    public const string TT_CU = "CU";
    public const string TT_PU = "PU";
    public const string TT_DESTRUCTABLE = "Destructable";
    public const string TT_WALL = "Wall";

}
