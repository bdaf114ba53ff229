/*
 * Downloads a game from the server in a chain of requests. The first request carries the server
 * path. Each reply that carries a file entry is written under the download folder and answered
 * with an empty request for the next entry. A reply without an entry ends the transfer: the AG_
 * folder for id is moved to path, the callback runs, and the panel may close itself. Any failure
 * shows its message and stops the chain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

/// <summary>
/// 从服务器下载游戏的面板：显示进度，下载到 path 后回调
/// </summary>
public class UI_ServerDownPanel : MonoBehaviour
{
    public delegate void D_Callback(UI_ServerDownPanel sdp);

    public Text labelText;
    public Text scheduleText;
    public Button closeButton;
    /// <summary> 下载完成后自动关闭 </summary>
    public bool autoClose;

    private string id;
    private string path;
    private D_Callback callback;
    private bool isEnd;

    /// <summary> 按游戏ID下载 </summary>
    public static UI_ServerDownPanel Create(string id, string path, D_Callback callback)
    {
        // The id doubles as the server path.
        return Create(id, id, path, callback);
    }

    /// <summary> 下载服务器上的游戏（服务器路径或ID）到 path </summary>
    public static UI_ServerDownPanel Create(string serverPath, string id, string path, D_Callback callback)
    {
        UI_ServerDownPanel sdp = OBJ.CreateUI("UI/UI_ServerDownPanel").GetComponent<UI_ServerDownPanel>();
        sdp.id = id;
        sdp.path = path;
        sdp.callback = callback;
        sdp.SetLabel("下载游戏");
        sdp.scheduleText.text = "0%";
        sdp.closeButton.onClick.AddListener(sdp.Close);
        UI_Panel.Create(sdp.transform, UI_Panel.PanelMode.Common);
        sdp.Send(serverPath);
        return sdp;
    }

    public void SetLabel(string label)
    {
        labelText.text = label;
    }

    private void Send(string content)
    {
        ClientControl.SendInfo si = ClientControl.Send("[GFT_DATA]", content, Download);
        si.De_errorCallback += OnError;
        si.sc.callback_SRI = ReadSchedule;
    }

    private void ReadSchedule(SocketReceive.SocketReceiveInfo sri)
    {
        // Shows only the partial progress within one reply. Whole-transfer progress comes from
        // each entry's schedule.
        if (sri.GetSchedule() < 1)
        {
            scheduleText.text = (int)(sri.GetSchedule() * 100) + "%";
        }
    }

    private void Download(JsonTI jti)
    {
        // The replies "X" and "N" are treated as the server refusing the download.
        if (jti.content == "X" || jti.content == "N")
        {
            OnError(new Exception("服务器无法下载该游戏！"));
            return;
        }
        try
        {
            if (jti.fti != null)
            {
                string savePath = Data.ServerDownloadPath_DCF + "/" + jti.fti.FullPath;
                // An entry whose path would land outside the download folder is refused. The
                // IOException is reported through OnError.
                if (!UI_GameFielSelectPanel.IsInsideFolder(Data.ServerDownloadPath_DCF, savePath))
                {
                    throw new IOException("文件路径超出下载目录：" + jti.fti.FullPath);
                }
                if (jti.fti.isDirectory)
                {
                    Directory.CreateDirectory(savePath);
                }
                else if (jti.fti.data != null)
                {
                    File.WriteAllBytes(savePath, jti.fti.data);
                }
                else if (jti.fti.value != null)
                {
                    File.WriteAllText(savePath, jti.fti.value);
                }
                scheduleText.text = (int)(jti.fti.schedule * 100) + "%";
                // Asks for the next entry. Returning here keeps the finish steps for the final
                // reply.
                Send(null);
                return;
            }

            // The finished game is expected in the AG_ folder for id under the download folder. If
            // it is absent, that is an error.
            DirectoryInfo di = new DirectoryInfo(Data.ServerDownloadPath_DCF + "/AG_" + id);
            if (!di.Exists)
            {
                throw new IOException("服务器上没有这个游戏！");
            }
            // Any existing folder at path is deleted with its contents, because Directory.Move
            // needs a destination that doesn't exist.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            Directory.Move(di.FullName, path);
        }
        catch (Exception ex)
        {
            OnError(ex);
            return;
        }

        isEnd = true;
        scheduleText.text = "下载完成！";
        if (callback != null)
        {
            callback(this);
        }
        // Checks that the Unity object still exists, since the callback may already have destroyed
        // the panel.
        if (autoClose && this)
        {
            Close();
        }
    }

    private void OnError(Exception ex)
    {
        // Marking the end also stops Close from closing the connection after a failure.
        isEnd = true;
        scheduleText.text = "<color=red>下载失败！</color>\n" + ex.Message;
    }

    public void Close()
    {
        if (!isEnd)
        {
            ClientControl.Close(false);
        }
        Destroy(gameObject);
    }
}
