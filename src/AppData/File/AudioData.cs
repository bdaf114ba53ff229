/*
 * Describes audio entries and loads them into the array. Internal clips come from MusicManager's
 * music and sound lists and are added as non-editable internal data. External ogg and wav files
 * from the game's audio folder are loaded by a coroutine on GameManager, one file at a time, and
 * added as editable entries. The end-of-load event is raised only after the last file has been
 * processed.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 音频数据
/// </summary>
public class AudioData : ObjectData
{
    /// <summary>
    /// 音频
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public AudioClip clip;

    public AudioData()
    {
        name = "自定义音乐";
    }
}

/// <summary>
/// 音频数据数组
/// 内部音频来自声音管理器，外部音频从游戏的 Audio 文件夹加载（ogg、wav）
/// </summary>
public class AudioDataArray : DataArray
{
    public AudioDataArray()
    {
        SetType<AudioData>();
        da = new AudioData[0];
    }

    public override void LoadInternalData()
    {
        base.LoadInternalData();
        AddAudioClip(MusicManager.GetMusicAudioClip(), "内部音乐");
        AddAudioClip(MusicManager.GetSoundAudioClip(), "内部音效");
    }

    void AddAudioClip(AudioClip[] acs, string classify)
    {
        for (int i = 0; i < acs.Length; i++)
        {
            AudioData ad = new AudioData();
            ad.id = acs[i].name;
            ad.name = acs[i].name;
            ad.classify = classify;
            ad.clip = acs[i];
            AddInternalData(ad, true, false);
        }
    }

    public override void LoadExternalData()
    {
        GameData gd = GameData.GetInstance();
        // If there is no game info, or no audio path, the base method raises the end event at
        // once, during the LoadData call.
        string path = gd.gid == null ? null : gd.gid.GetAudioFilePath(false);
        if (path == null)
        {
            base.LoadExternalData();
            return;
        }
        // Loading finishes in later frames, so E_OnLoadDataEnd fires only after the coroutine
        // ends.
        GameManager.GetInstance().StartCoroutine(LoadAudio(GameFile.GetAllFile(path, new string[] { "ogg", "wav" })));
    }

    IEnumerator LoadAudio(FileInfo[] files)
    {
        for (int i = 0; i < files.Length; i++)
        {
            // The request is polled once per frame until it completes.
            WWW www = new WWW("file://" + files[i].FullName);
            while (!www.isDone)
            {
                yield return null;
            }
            // A file that fails is logged and skipped; the remaining files still load, and the end
            // event is still raised.
            if (www.error != null)
            {
                Debug.LogError("音频加载失败：" + files[i].Name + " " + www.error);
                continue;
            }
            AudioData ad = new AudioData();
            ad.name = Path.GetFileNameWithoutExtension(files[i].Name);
            // The id is built from the file name without its extension, so "a.ogg" and "a.wav" get
            // the same id and the one loaded later replaces the earlier one in AddInternalData.
            ad.id = "EA_" + ad.name;
            ad.classify = "导入的音乐";
            ad.clip = www.GetAudioClip();
            ad.clip.name = ad.name;
            AddInternalData(ad, true, true);
        }
        OnLoadExternalDataEnd();
    }

    /// <summary>
    /// 获取音频
    /// </summary>
    public AudioClip GetAudioClip(string id)
    {
        AudioData ad = GetData<AudioData>(id);
        // Unknown ids, or ids that resolve to a non-audio entry, return null.
        if (ad != null)
            return ad.clip;
        return null;
    }
}
