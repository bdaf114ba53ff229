/*
 * Serializes an object with XJson and writes it as the file's whole text, first creating any
 * missing parent folders and replacing an existing file.
 */
using System.IO;

/// <summary>
/// 文件管理
/// </summary>
public static class FileManager
{
    /// <summary>
    /// 把对象以 JSON 写入文件（目录不存在则创建）
    /// </summary>
    public static void WriterObject(string path, object obj)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(path, XJson.ToJson(obj));
    }
}
