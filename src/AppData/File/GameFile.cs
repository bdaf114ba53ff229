/*
 * Static helpers that list the subfolders of a folder, or the files directly in it whose extension
 * matches one of the given suffixes. A folder that does not exist yields an empty array rather
 * than an exception, so callers can loop over the result without checking first.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 游戏文件夹内的文件工具
/// </summary>
public class GameFile
{
    /// <summary>
    /// 获取文件夹内的所有子文件夹
    /// </summary>
    public static DirectoryInfo[] GetAllDirectory(string path)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        if (!di.Exists)
            return new DirectoryInfo[0];
        return di.GetDirectories();
    }

    /// <summary>
    /// 获取文件夹内指定后缀名的所有文件
    /// </summary>
    /// <param name="path">文件夹</param>
    /// <param name="suffixs">后缀名（不带点）</param>
    public static FileInfo[] GetAllFile(string path, string[] suffixs)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        if (!di.Exists)
            return new FileInfo[0];

        List<FileInfo> list = new List<FileInfo>();
        FileInfo[] files = di.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            // Extension keeps its leading dot and is empty for files without one. Both sides are
            // lowercased, so "PNG" matches "png". The break stops a file from being added twice
            // when the suffix list repeats a value.
            string suffix = files[i].Extension.TrimStart('.').ToLower();
            for (int j = 0; j < suffixs.Length; j++)
            {
                if (suffix == suffixs[j].ToLower())
                {
                    list.Add(files[i]);
                    break;
                }
            }
        }
        return list.ToArray();
    }
}
