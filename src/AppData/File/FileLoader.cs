/*
 * Loads image files into sprites on a throwaway GameObject, with one coroutine per file and a
 * count of loads still pending. Callers queue files with LoadSprite and then call
 * LoadEndDetection. Once detection is on and the count reaches zero, De_OnAllLoadEnd is called
 * once and the object destroys itself.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 文件加载器：逐帧从文件加载图片，全部加载完后回调
/// </summary>
public class FileLoader : MonoBehaviour
{
    public delegate void D_Sprite(Sprite sp);

    /// <summary>全部加载结束</summary>
    public Data.D_Void De_OnAllLoadEnd;

    /// <summary>未加载完的数量</summary>
    private int loadingCount = 0;
    /// <summary>是否已添加完所有加载</summary>
    private bool isDetection = false;

    public static FileLoader Create()
    {
        return new GameObject("FileLoader").AddComponent<FileLoader>();
    }

    /// <summary>
    /// 从文件加载图片，加载后调用 callback
    /// </summary>
    public void LoadSprite(FileInfo file, D_Sprite callback)
    {
        loadingCount++;
        StartCoroutine(LoadSprite_(file, callback));
    }

    IEnumerator LoadSprite_(FileInfo file, D_Sprite callback)
    {
        // Waiting one frame means no load can finish before a LoadEndDetection call made in the
        // same frame, so the end cannot fire while files are still being queued.
        yield return null;

        byte[] bytes = File.ReadAllBytes(file.FullName);
        // The 2×2 size is a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(bytes);
        // The sprite covers the whole texture, with its pivot at the center.
        Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        sp.name = Path.GetFileNameWithoutExtension(file.Name);
        if (callback != null)
        {
            callback(sp);
        }

        loadingCount--;
        CheckEnd();
    }

    /// <summary>
    /// 所有加载已添加，开始判断加载结束
    /// </summary>
    public void LoadEndDetection()
    {
        isDetection = true;
        CheckEnd();
    }

    void CheckEnd()
    {
        // If LoadEndDetection is called with nothing queued, the callback fires at once; clearing
        // isDetection ensures the callback runs only once.
        if (isDetection && loadingCount <= 0)
        {
            isDetection = false;
            if (De_OnAllLoadEnd != null)
            {
                De_OnAllLoadEnd();
            }
            Destroy(gameObject);
        }
    }
}
