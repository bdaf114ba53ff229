/*
 * Drives the settings menu as a single reused panel: Create builds it once and afterwards only
 * reactivates it. Each enable copies the current volumes, resolution and full-screen state into
 * the controls and registers the panel with UIManager. Each disable writes those values to
 * PlayerPrefs and unregisters the panel. Control callbacks apply changes immediately. Child
 * editors opened from here switch off this panel's key navigation through nm until their close
 * event switches it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SetMenu : MonoBehaviour {
    public const string MUSIC_SIZE_KEY = "[音乐大小]";
    public const string SOUND_SIZE_KEY = "[音效大小]";
    public const string GAME_RESOLUTION = "[游戏分辨率]";
    public const string FULL_SCREEN_DISPLAY = "[全屏显示]";

    public Slider musicSlider;
    public Slider soundSlider;
    public Dropdown resolutionDropdown;
    public Toggle fullScreenDisplayToggle;
    public Button keySetButton;


    UI_NodeManager nm;

    static UI_SetMenu instance;
    public static UI_SetMenu Instance { get { return instance; } }

    UI_ObjectAttributesEditor oae;

    public static UI_SetMenu Create() {
        if (!instance) {
            instance = OBJ.CreateUI("UI/UI_SetMenu").GetComponent<UI_SetMenu>();
        } else {
            instance.gameObject.SetActive(true);
        }
        return instance;
    }

    void Awake() {
        nm = GetComponent<UI_NodeManager>();
    }

    void OnEnable() {
        musicSlider.value = MusicManager.GetInstance().MusicVolume;
        soundSlider.value = MusicManager.GetInstance().SoundVolume;

        // Picks the dropdown entry for the current screen. The last entry stands for full screen
        // and is chosen when the screen is full screen or no WxH entry matches. Example: with
        // options 1280x720, 1920x1080 and a last entry, a 1920x1080 window selects index 1.
        for (int i = 0; i < resolutionDropdown.options.Count; i++) {
            if (i == resolutionDropdown.options.Count - 1) {
                resolutionDropdown.value = resolutionDropdown.options.Count - 1;
                break;
            }

            if (Screen.fullScreen) {
                resolutionDropdown.value = resolutionDropdown.options.Count - 1;
                break;
            }

            int[] si = Tool.SplitStringToInt(resolutionDropdown.options[i].text, 'x');
            if (si == null || si.Length < 2) {
                continue;
            }

            if (Screen.width == si[0] && Screen.height == si[1]) {
                resolutionDropdown.value = i;
                break;
            }
        }

        fullScreenDisplayToggle.isOn = Screen.fullScreen;

        UIManager.AddUI(gameObject);
    }

    void OnDisable() {
        PlayerPrefs.SetFloat(MUSIC_SIZE_KEY, musicSlider.value);
        PlayerPrefs.SetFloat(SOUND_SIZE_KEY, soundSlider.value);
        // Resolution is stored as width&height, a different separator from the x used in the
        // dropdown texts.
        PlayerPrefs.SetString(GAME_RESOLUTION, Screen.width + "&" + Screen.height);
        PlayerPrefs.SetString(FULL_SCREEN_DISPLAY, Screen.fullScreen.ToString());

        UIManager.RemoveUI(gameObject);
    }

    void Update() {
        // Reacts only while this panel is the topmost UI, so the return key closes whichever panel
        // is in front rather than this one beneath it.
        if (UIManager.CurrentUI == gameObject) {
            if (XInput.IsPressReturnKey()) {
                Close();
            }
        }
    }

    public void SetMusicVolume() {
        MusicManager.SetMusicVolume(musicSlider.value);
    }

    public void SetSoundVolume() {
        MusicManager.SetSoundVolume(soundSlider.value);
    }

    public void SetFullScreenDisplay() {
        Screen.fullScreen = fullScreenDisplayToggle.isOn;
    }

    public void OnClickSetVK() {
        // Virtual keys can be set only on the phone platform (or in the editor) and only from the
        // main menu; otherwise an info box explains why.
        if (Data.GamePlatform != GamePlatform.Phone && !Application.isEditor) {
            UI_InfoBox.Create("无法设置", "虚拟按键只有在 [手机] 平台下才能进行设置");
            return;
        }
        if (!Scene.IsMainMenuScene) {
            UI_InfoBox.Create("无法设置", "虚拟按键只有在 [主菜单] 才能进行设置");
            return;
        }
        UI_VirtualKeyManager.Create(true).E_OnClose += OnSetVKEnd;

        // Stops this menu's key navigation while the virtual key panel is open; OnSetVKEnd
        // restores it.
        nm.CloseKeyControl = true;
    }

    void OnSetVKEnd() {
        nm.CloseKeyControl = false;
    }

    public void SetGameResolution() {
        // The last entry means full screen at the display's current resolution. Other entries are
        // parsed from their WxH text and applied windowed, and unparsable text is ignored.
        if (resolutionDropdown.value == resolutionDropdown.options.Count - 1) {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Data.SetResolutionData(Screen.currentResolution.width, Screen.currentResolution.height, true);
            return;
        }

        int[] si = Tool.SplitStringToInt(resolutionDropdown.options[resolutionDropdown.value].text, 'x');
        if (si == null || si.Length < 2) {
            return;
        }

        Screen.SetResolution(si[0], si[1], false);
        Data.SetResolutionData(si[0], si[1], false);
    }

    public void OnClickExtendedSet() {
        UI_ObjectAttributesEditor oae = UI_ObjectAttributesEditor.Create();
        oae.Add(ExtendedSetInfoData.GetInstance(), null);
        oae.E_OnSave += OnSaveExtendedSet;
        oae.E_OnClose += OnCloseExtendedSet;

        nm.CloseKeyControl = true;
    }

    void OnSaveExtendedSet() {
        ExtendedSetInfoData.Save();
    }

    void OnCloseExtendedSet() {
        nm.CloseKeyControl = false;
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public void Return() {
        Close();
    }

    public void OnClickKeySet() {
        if (Data.GamePlatform == GamePlatform.PC) {
            UI_KeySetPanel.Create();
        } else {
            OnClickSetVK();
        }
    }

}
