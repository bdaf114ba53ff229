/*
 * Folder and file queries over the game file directory: listing game folders, collecting game
 * files by suffix, totalling folder sizes and finding an existing game by folder name or by stored
 * ID. Methods that check for a missing folder return an empty array, zero or null instead of
 * throwing, and the returned paths use forward slashes.
 */
using System.IO;

/// <summary>
/// 游戏文件夹的查找（游戏保存为 AG_id 文件夹）
/// </summary>
public static class IO
{
    public static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    /// <summary>
    /// path 下的所有文件夹（游戏文件夹与分类文件夹）
    /// </summary>
    public static DirectoryInfo[] GetAllGameDirectory(string path)
    {
        return GameFile.GetAllDirectory(path);
    }

    /// <summary>
    /// path（为空时为游戏文件目录）及其子文件夹下的所有游戏文件（.AG）
    /// </summary>
    public static FileInfo[] GetAllGameFile(string path)
    {
        if (path == null)
        {
            path = Data.GameFilePath;
        }
        if (!Directory.Exists(path))
        {
            return new FileInfo[0];
        }
        return new DirectoryInfo(path).GetFiles("*" + Data.GameFileSuffix, SearchOption.AllDirectories);
    }

    /// <summary>
    /// 文件夹大小（字节）
    /// </summary>
    public static long GetDirectoryLength(string path)
    {
        if (!Directory.Exists(path))
        {
            return 0;
        }
        long length = 0;
        // Sums every file in all subfolders; e.g. files of 100 and 250 bytes give 350.
        FileInfo[] files = new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories);
        for (int i = 0; i < files.Length; i++)
        {
            length += files[i].Length;
        }
        return length;
    }

    /// <summary>
    /// 在游戏文件目录下查找同名的游戏文件夹，返回其路径，没有则返回 null
    /// </summary>
    public static string GetSameGameFilePath(string fileName)
    {
        if (fileName == null || !Directory.Exists(Data.GameFilePath))
        {
            return null;
        }
        // fileName is used as a search pattern over all subfolders, and the first match in
        // enumeration order wins.
        DirectoryInfo[] dirs = new DirectoryInfo(Data.GameFilePath).GetDirectories(fileName, SearchOption.AllDirectories);
        if (dirs.Length > 0)
        {
            return dirs[0].FullName.Replace("\\", "/");
        }
        return null;
    }

    /// <summary>
    /// 在 path 下（includeSub 时包括子文件夹）查找 id 相同的游戏，返回其游戏信息，没有则返回 null
    /// </summary>
    public static GameInfoData GetSameGameInfoData(string path, string id, bool includeSub)
    {
        if (id == null || !Directory.Exists(path))
        {
            return null;
        }
        // Each folder with the game prefix is read through GameEditor.GameFileToData; folders that
        // give no data are skipped, and the first folder whose id matches gets its path recorded
        // before it is returned.
        DirectoryInfo[] dirs = new DirectoryInfo(path).GetDirectories(Data.GameFilePrefix + "*", includeSub ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        for (int i = 0; i < dirs.Length; i++)
        {
            string dirPath = dirs[i].FullName.Replace("\\", "/");
            GameInfoData gid = GameEditor.GameFileToData<GameInfoData>(dirPath, null);
            if (gid != null && gid.id == id)
            {
                gid.SetFileFullPath_New(dirPath);
                return gid;
            }
        }
        return null;
    }
}
