using System.Runtime.InteropServices;

/// <summary>
/// Windows 系统对话框
/// </summary>
public class DllTest
{
    /// <summary>
    /// 打开文件对话框，选择后文件路径在 ofn.file 中
    /// </summary>
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);
}
