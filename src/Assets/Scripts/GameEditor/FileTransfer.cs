/*
 * Uploads a game folder. Create reads the whole tree into memory as a list of entries: each
 * folder, then its files, then its subfolders. Entries are sent one at a time, and the next goes
 * only after the server answers "Y". After the last entry, a message without an entry is sent, and
 * its answer marks completion. The info box's close button stays hidden until the upload ends or
 * fails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 上传游戏：把游戏文件夹中的目录和文件逐个发送到服务器（"&lt;GFT_DATA&gt;"），最后发送一个不带文件的结束信息
/// </summary>
public class FileTransfer
{
    private List<FileTransferInfo> list = new List<FileTransferInfo>();
    private int index;
    private UI_InfoBox ib;

    public static FileTransfer Create(string path)
    {
        FileTransfer ft = new FileTransfer();
        DirectoryInfo di = new DirectoryInfo(path);
        ft.Add(di, di.Parent.FullName);
        for (int i = 0; i < ft.list.Count; i++)
        {
            // Example: with 4 entries, the progress values are 0.25, 0.5, 0.75 and 1.
            ft.list[i].schedule = (float)(i + 1) / ft.list.Count;
        }

        ft.ib = UI_InfoBox.Create("上传游戏", "上传游戏中，请稍后...");
        ft.ib.SetCloseButtonActive(false);
        ft.Send();
        return ft;
    }

    private void Add(DirectoryInfo di, string root)
    {
        list.Add(new FileTransferInfo() { FullPath = GetPath(di.FullName, root), isDirectory = true });
        foreach (FileInfo fi in di.GetFiles())
        {
            list.Add(new FileTransferInfo() { FullPath = GetPath(fi.FullName, root), data = File.ReadAllBytes(fi.FullName) });
        }
        foreach (DirectoryInfo d in di.GetDirectories())
        {
            Add(d, root);
        }
    }

    private static string GetPath(string path, string root)
    {
        // Paths are relative to the folder's parent, so they start with the folder name. Example:
        // root D:\G and file D:\G\AG_1\a.AG give AG_1/a.AG.
        return path.Substring(root.Length + 1).Replace("\\", "/");
    }

    private void Send()
    {
        JsonTI jti = new JsonTI();
        jti.type = "<GFT_DATA>";
        jti.userInfo = User.GetUserInfo();
        jti.gid = GameData.GetInstance().gid;
        jti.fti = index < list.Count ? list[index] : null;
        ClientControl.Send(jti, OnSendEnd).De_errorCallback += OnError;
    }

    private void OnSendEnd(JsonTI jti)
    {
        if (jti.content != "Y")
        {
            OnError(new Exception("服务器拒绝了上传！"));
            return;
        }
        // index equals the count only after the closing message without an entry has been
        // answered.
        if (index >= list.Count)
        {
            ib.SetLabel("上传完成！");
            ib.SetContent("游戏已上传到服务器！");
            ib.SetCloseButtonActive(true);
            return;
        }
        ib.SetContent("上传游戏中：" + (int)(list[index].schedule * 100) + "%");
        index++;
        Send();
    }

    private void OnError(Exception ex)
    {
        ib.SetLabel("上传失败！");
        ib.SetContent("上传游戏失败！\n" + ex.Message);
        ib.SetCloseButtonActive(true);
    }
}
