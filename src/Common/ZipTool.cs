/*
 * Extracts a zip held in memory to a folder using SharpZipLib. UnzipFile reads entries one by one.
 * An optional UnzipCallback can skip an entry before extraction and sees it after. Directories and
 * files are written under the output path, and each entry is reported to the shared info box
 * unzipIB when one is set. OnFinished receives false for empty bytes or an empty path, and true
 * after the last entry.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 解压工具（SharpZipLib）
/// </summary>
public static class ZipTool
{
    /// <summary>
    /// 解压时显示的信息框
    /// </summary>
    public static UI_InfoBox unzipIB;

    /// <summary>
    /// 解压回调
    /// </summary>
    public abstract class UnzipCallback
    {
        /// <summary>
        /// 解压一个文件或文件夹前，返回 false 则跳过它
        /// </summary>
        public virtual bool OnPreUnzip(ZipEntry _entry)
        {
            return true;
        }

        /// <summary>
        /// 解压一个文件或文件夹后
        /// </summary>
        public virtual void OnPostUnzip(ZipEntry _entry)
        {
        }

        /// <summary>
        /// 解压结束
        /// </summary>
        public virtual void OnFinished(bool _result)
        {
        }
    }

    /// <summary>
    /// 把 zip 数据解压到 _outputPath
    /// </summary>
    public static bool UnzipFile(byte[] _fileBytes, string _outputPath, string _password = null, UnzipCallback _unzipCallback = null)
    {
        // Bad input returns false before any directory is created.
        if (_fileBytes == null || _fileBytes.Length == 0 || string.IsNullOrEmpty(_outputPath))
        {
            if (_unzipCallback != null)
                _unzipCallback.OnFinished(false);
            return false;
        }
        if (!Directory.Exists(_outputPath))
            Directory.CreateDirectory(_outputPath);

        using (ZipInputStream zipInputStream = new ZipInputStream(new MemoryStream(_fileBytes)))
        {
            if (!string.IsNullOrEmpty(_password))
                zipInputStream.Password = _password;

            ZipEntry entry;
            while ((entry = zipInputStream.GetNextEntry()) != null)
            {
                if (string.IsNullOrEmpty(entry.Name))
                    continue;
                if (_unzipCallback != null && !_unzipCallback.OnPreUnzip(entry))
                    continue;

                string filePathName = Path.GetFullPath(Path.Combine(_outputPath, entry.Name));
                string rootPath = Path.GetFullPath(_outputPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // An entry whose full path lands outside the output folder, such as "../x", is
                // skipped. The trailing separator on rootPath stops a sibling folder like "out2"
                // from matching "out". The second test lets through an entry that resolves to the
                // root itself.
                if (!filePathName.StartsWith(rootPath, System.StringComparison.Ordinal) && filePathName + Path.DirectorySeparatorChar != rootPath)
                    continue;
                if (entry.IsDirectory)
                {
                    Directory.CreateDirectory(filePathName);
                }
                else
                {
                    // Parent folders are created for each file, because directory entries may be
                    // missing or may come later in the archive.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePathName));
                    using (FileStream fileStream = File.Create(filePathName))
                    {
                        // ZipInputStream yields only the current entry's data, so CopyTo stops at
                        // that entry's end.
                        zipInputStream.CopyTo(fileStream);
                    }
                }

                if (unzipIB != null)
                    unzipIB.SetContent("解压：" + entry.Name);
                if (_unzipCallback != null)
                    _unzipCallback.OnPostUnzip(entry);
            }
        }

        if (unzipIB != null)
        {
            unzipIB.SetLabel("解压完成");
            unzipIB.SetContent("解压完成！");
        }
        if (_unzipCallback != null)
            _unzipCallback.OnFinished(true);
        return true;
    }
}
