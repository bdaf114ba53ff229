/*
 * Reusable panel that lets the user pick an image or audio resource, either from a typed URL or
 * from a native open-file dialog, loads it through a WWW coroutine and hands the result to
 * whichever callback is registered. The public Create overloads reuse or instantiate the single
 * panel, clear both events and then set one of them. Which event is non-null decides whether the
 * panel works in sprite or audio mode for suffix checks, dialog filters and result handling.
 * URLLoad and LocalLoad both end in the Load coroutine, which polls each frame and calls LoadEnd
 * once the request is done; a loaded sprite or clip closes the panel by deactivating it.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class UI_AddResourcePanel : MonoBehaviour {

    public delegate void D_AddSpriteEnd(Sprite sp);
    public delegate void D_AddAudioEnd(AudioClip ac, byte[] data, string suffix);
    public event D_AddSpriteEnd De_AddSpriteEnd;//回调函数
    public event D_AddAudioEnd De_AddAudioEnd;//回调函数

    /// <summary>
    /// Mode is implied by which callback is registered, with no separate flag, so clearing the
    /// events in Create also resets the mode.
    /// </summary>
    bool isSprite
    {
        get
        {
            return (De_AddSpriteEnd != null);
        }
    }
    bool isAudio
    {
        get
        {
            return (De_AddAudioEnd != null);
        }
    }


    public Text info;
    public InputField URLInputField;
    public Button URLButton;
    public Image image;

    /// <summary>
    /// Shared panel: Create instantiates it only while none exists and otherwise reactivates the
    /// same object.
    /// </summary>
    static UI_AddResourcePanel instance;

    /// <summary>
    /// Set to "URL" or "Local" by the two load entry points.
    /// </summary>
    string loadType;//为URL还是Local

    Sprite sprite;
    AudioClip ac;

	void Start () {

        // Keeps the URL button enabled only while the field holds some text.
        URLInputField.onValueChanged.AddListener(OnURLInput);

    }

    void OnURLInput(string value)
    {
        if (value != string.Empty)
        {
            URLButton.interactable = true;
        }
        else
        {
            URLButton.interactable = false;
        }
    }

    public void URLLoad()
    {
        // Inputs shorter than three characters are rejected before any suffix parsing.
        if(URLInputField.text.Length<3)
        {
            info.text = "链接长度不科学！";
            info.color = Color.red;
            return;
        }

        int index = URLInputField.text.LastIndexOf('.');
        string suffix = null;
        if (index >= 0)
        {
            suffix = URLInputField.text.Substring(index + 1, URLInputField.text.Length - index - 1);
        }

        if (isAudio && suffix != "wav" && suffix != "mp3" && suffix != "ogg")
        {
            info.text = "链接后缀必须是 mp3、wav、ogg 中的一个！";
            info.color = Color.red;
            return;
        }
        if (isSprite)
        {
            Debug.Log(suffix+"==="+(suffix== "jpeg"));
            if (suffix != "jpg" && suffix != "png" && suffix != "jpeg")
            {
                info.text = "链接后缀必须是 jpg、jpeg、png 中的一个！";
                info.color = Color.red;
                return;
            }
        }



        // Load is started without a path, so it reads the address from the input field.
        loadType = "URL";
        StartCoroutine(Load());
    }

    /// <summary>
    /// 本地加载
    /// </summary>
    public void LocalLoad()
    {
        loadType = "Local";
        OpenFileName ofn = new OpenFileName();

        // Marshal.SizeOf gives the unmanaged size of the struct, which is stored in it before the
        // dialog call.
        ofn.structSize = Marshal.SizeOf(ofn);

        if (De_AddSpriteEnd != null)
        {
            ofn.title = "选择图片";
            // The filter is a description and a semicolon-separated pattern list joined by a null
            // character, the pair format the Windows open-file dialog reads.
            ofn.filter = "Sprite Files(*.jpg,*.png)\0*.jpg;*.png";
        }
        else if (De_AddAudioEnd != null)
        {
            ofn.title = "选择音乐";
            ofn.filter = "Audio Files(*.mp3,*.ogg,*.wav)\0*.mp3;*.ogg;*.wav";
        }

        // A 256-character buffer for the chosen path; maxFile passes its length to the dialog as
        // the capacity.
        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;

        ofn.fileTitle = new string(new char[64]);

        ofn.maxFileTitle = ofn.fileTitle.Length;

        ofn.initialDir = Application.dataPath;//默认路径

        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;
        
        if (DllTest.GetOpenFileName(ofn))
        {
            StartCoroutine(Load("file://" + ofn.file));
        }
    }

    IEnumerator Load(string path = null)
    {
        if (path == null)
        {
            path = URLInputField.text;
        }
        WWW www = new WWW(path);
        // Each frame either ends the loop on an error with a red notice, or shows progress and
        // exits once the request reports completion.
        while (true)
        {
            if (www.error != null)
            {
                info.text = "加载时发生错误:" + www.error;
                info.color = Color.red;
                break;
            }
            info.text = "加载进度:" + www.progress;
            info.color = Color.blue;
            if (www.progress >= 1 && www.isDone)//当加载完成的时候
            {
                info.text = "加载完成！";
                LoadEnd(www);
                break;
            }
            yield return null;
        }
    }

    void LoadEnd(WWW www)
    {
        // An empty payload is reported as a failure without trying to build a resource.
        if (www.bytes.Length > 0)//如果读取到数据
        {
            try
            {
                if (isSprite && www.texture)//创建一个纹理
                {
                    // The sprite covers the whole texture, with its pivot at the centre (0.5,
                    // 0.5).
                    sprite = Sprite.Create(www.texture, new Rect(new Vector2(0, 0), new Vector2(www.texture.width, www.texture.height)), new Vector2(0.5f, 0.5f));
                    OnClickAddButton();
                }
                else if (isAudio && www.GetAudioClip())
                {
                    ac = www.GetAudioClip();
                    if (De_AddAudioEnd != null)
                    {
                        // The audio callback gets the raw bytes and the URL's extension including
                        // its dot, for example ".mp3".
                        De_AddAudioEnd(ac, www.bytes, Path.GetExtension(www.url));
                    }
                    OnClickAddButton();
                }
            }
            catch (Exception e)
            {
                info.text = "无法读取该文件！" + e;
                info.color = Color.red;
            }
            //如果图片无法读取的话
            info.text = "无法读取该文件！";
            info.color = Color.red;
        }
        else//如果无法读取到数据的话
        {
            info.text = "加载失败！";
            info.color = Color.red;
        }
    }

    /// <summary>
    /// Fires the sprite callback, if any, with the last created sprite, then hides the panel; the
    /// audio branch in LoadEnd fires its own callback before calling this.
    /// </summary>
    public void OnClickAddButton()
    {
        if (De_AddSpriteEnd != null)
        {
            De_AddSpriteEnd(sprite);
        }
        Close();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    static UI_AddResourcePanel Create(Transform parent)
    {
        // Unity's overloaded bool check also treats a destroyed instance as missing, so a fresh
        // panel is created in that case.
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/GameEditor/UI_AddResourcePanel", parent).GetComponent<UI_AddResourcePanel>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }
        instance.info.text = string.Empty;
        
        // Both events are cleared so a callback from an earlier use cannot fire; the public
        // overloads then register exactly one.
        instance.De_AddAudioEnd = null;
        instance.De_AddSpriteEnd = null;
        return instance;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public static UI_AddResourcePanel Create(Transform parent, D_AddSpriteEnd callback)
    {
        UI_AddResourcePanel urp = Create(parent);
        urp.De_AddSpriteEnd = callback;
        
        return urp;
    }

    public static UI_AddResourcePanel Create(Transform parent, D_AddAudioEnd callback)
    {
        UI_AddResourcePanel urp = Create(parent);
        urp.De_AddAudioEnd = callback;

        return urp;
    }

    public void Close()
    {
        Debug.Log(1234);
        gameObject.SetActive(false);
    }

}
