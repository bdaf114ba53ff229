/*
 * Holds the JSON-saved info of one game (id, name, author, type, difficulty, version numbers) plus
 * location state that is not saved. Newtonsoft only writes public members by default, so the
 * private path fields stay out of the file and the public runtime flags carry JsonIgnore. The
 * folder location is kept as a parent path plus a folder name; GetFileFullPath joins them, and
 * SetFileFullPath_New splits a full path back into both. Child folder paths and the official,
 * challenge and own-game checks are all derived from that joined path by substring tests.
 */
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 游戏信息数据（游戏文件夹内的 GameInfoData）
/// </summary>
public class GameInfoData
{
    /// <summary>
    /// 默认游戏名字
    /// </summary>
    public const string DEF_NAME = "新的游戏";

    /// <summary>
    /// 游戏ID（保存时生成，与 ExtendedGameInfoData.id 相同）
    /// </summary>
    public string id;

    /// <summary>
    /// 游戏名字
    /// </summary>
    public string name = DEF_NAME;

    /// <summary>
    /// 作者名字
    /// </summary>
    public string author;

    /// <summary>
    /// 作者的用户ID
    /// </summary>
    public string user;

    /// <summary>
    /// 游戏类型
    /// </summary>
    public string gt;

    /// <summary>
    /// 游戏难度
    /// </summary>
    public string gd;

    /// <summary>
    /// 游戏文件版本（每次保存加1）
    /// </summary>
    public int ver;

    /// <summary>
    /// 创建游戏的程序版本
    /// </summary>
    public float gVer;

    /// <summary>
    /// 可以载入游戏的最低程序版本
    /// </summary>
    public float mVer;

    /// <summary>
    /// 其他人可以查看
    /// </summary>
    public bool openView;

    //文件所在文件夹
    private string filePath;
    //游戏文件夹名
    private string fileName;
    //游戏文件夹完整路径
    private string fileFullPath_New;
    //服务器上的路径
    private string serverFullPath;

    /// <summary>
    /// 服务器游戏在本地的路径
    /// </summary>
    [JsonIgnore]
    public string LocalPath;

    /// <summary>
    /// 游戏位于服务器上
    /// </summary>
    [JsonIgnore]
    public bool IsLocatedOnTheServer;

    /// <summary>
    /// 是世界游戏
    /// </summary>
    [JsonIgnore]
    public bool IsGameWorld;

    /// <summary>
    /// ID（没有ID时使用文件夹名）
    /// </summary>
    [JsonIgnore]
    public string ID
    {
        get
        {
            // Without a saved id, the folder name stands in, with every occurrence of
            // Data.GameFilePrefix removed, not only a leading one. Returns null when both id and
            // folder name are null.
            if (id == null && GetFileName() != null)
            {
                return GetFileName().Replace(Data.GameFilePrefix, "");
            }
            return id;
        }
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public void SetFilePath(string path)
    {
        // Backslashes become "/" so the "/" joins and the "/官方/" style substring checks below also
        // work on Windows paths.
        filePath = path == null ? null : path.Replace("\\", "/");
    }

    public string GetFileName()
    {
        return fileName;
    }

    public void SetFileName(string name)
    {
        fileName = name;
    }

    public void SetFileNameToNull()
    {
        // Only the name and the full path set by SetFileFullPath_New are cleared; filePath stays.
        // GetFileFullPath then returns null, so the game counts as unsaved.
        fileName = null;
        fileFullPath_New = null;
    }

    /// <summary>
    /// 游戏文件夹完整路径
    /// </summary>
    public string GetFileFullPath()
    {
        // Null until both parts are set, and every path-based check below treats null as "not
        // saved yet".
        if (filePath == null || fileName == null)
            return null;
        return filePath + "/" + fileName;
    }

    public string GetFileFullPath_New()
    {
        return fileFullPath_New;
    }

    /// <summary>
    /// 用完整路径设置游戏文件夹
    /// </summary>
    public void SetFileFullPath_New(string path)
    {
        // Example: "Root\\Games\\Demo\\" becomes "Root/Games/Demo", giving filePath "Root/Games"
        // and fileName "Demo". Without TrimEnd the trailing "/" would make Path.GetFileName return
        // an empty name.
        path = path.Replace("\\", "/").TrimEnd('/');
        fileFullPath_New = path;
        SetFilePath(Path.GetDirectoryName(path));
        SetFileName(Path.GetFileName(path));
    }

    public string GetServerFullPath()
    {
        return serverFullPath;
    }

    public void SetServerFullPath(string path)
    {
        serverFullPath = path;
    }

    /// <summary>
    /// 本地的游戏文件夹名
    /// </summary>
    public string GetLocalFileName()
    {
        // For a game on the server, its local copy's folder name is used instead of the stored
        // file name.
        if (LocalPath != null)
            return Path.GetFileName(LocalPath);
        return GetFileName();
    }

    /// <summary>
    /// 游戏图片文件夹
    /// </summary>
    public string GetSpriteFilePath(bool autoCreate)
    {
        return GetChildPath("Sprite", autoCreate);
    }

    /// <summary>
    /// 游戏音频文件夹
    /// </summary>
    public string GetAudioFilePath(bool autoCreate)
    {
        return GetChildPath("Audio", autoCreate);
    }

    private string GetChildPath(string name, bool autoCreate)
    {
        if (GetFileFullPath() == null)
            return null;
        string path = GetFileFullPath() + "/" + name;
        // The folder is only created when autoCreate is true; otherwise the path is returned even
        // if it does not exist yet.
        if (autoCreate && !Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    //游戏路径是否在某个文件夹内
    private bool PathContains(string folder)
    {
        // This is a plain substring test, so the folder text can match anywhere in the full path.
        return GetFileFullPath() != null && GetFileFullPath().Contains(folder);
    }

    /// <summary>
    /// 是自己的游戏（还没有保存，或者保存在本地，不是官方的、下载的游戏）
    /// </summary>
    [JsonIgnore]
    public bool IsGameFileSavePath
    {
        get
        {
            // A game that has never been saved counts as the player's own.
            if (GetFileFullPath() == null)
                return true;
            // The path must start with the game save folder (normalized the same way) and must not
            // lie under the official, custom challenge or downloaded-game folders.
            return GetFileFullPath().StartsWith(Data.GameFilePath.Replace("\\", "/")) && !IsBelvanexPath && !IsCPPath && !PathContains("/下载的游戏/");
        }
    }

    /// <summary>
    /// 是官方世界关卡
    /// </summary>
    [JsonIgnore]
    public bool IsWorldLevelPath
    {
        // Because this text contains "/官方/", every world level path is also an official path.
        get { return PathContains("/官方/世界关卡"); }
    }

    /// <summary>
    /// 是官方游戏
    /// </summary>
    [JsonIgnore]
    public bool IsBelvanexPath
    {
        get { return PathContains("/官方/"); }
    }

    /// <summary>
    /// 是编辑器教程
    /// </summary>
    [JsonIgnore]
    public bool IsAikesiPath
    {
        // No slashes are required, so this text also matches inside a longer folder or file name.
        get { return PathContains("编辑器教程"); }
    }

    /// <summary>
    /// 是自定义挑战
    /// </summary>
    [JsonIgnore]
    public bool IsCPPath
    {
        get { return PathContains("/自定义挑战"); }
    }

    /// <summary>
    /// 是否还是默认信息（没有填写名字、作者、类型、难度）
    /// </summary>
    public bool IsDefInfo()
    {
        // One missing field is enough. An empty author counts as missing, but an empty gt or gd
        // does not; only null does.
        return name == null || name == DEF_NAME || string.IsNullOrEmpty(author) || gt == null || gd == null;
    }
}
