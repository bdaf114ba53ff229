/// <summary>
/// 文件传输信息：游戏文件夹中的一个目录或文件（上传、下载游戏时一次传输一个）
/// </summary>
public class FileTransferInfo
{
    /// <summary> 相对于游戏文件夹所在目录的路径（AG_id/...） </summary>
    public string FullPath;
    public bool isDirectory;
    /// <summary> 文件内容（字节） </summary>
    public byte[] data;
    /// <summary> 文件内容（文本） </summary>
    public string value;
    /// <summary> 传输进度 0~1 </summary>
    public float schedule;
}
