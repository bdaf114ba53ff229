/*
 * Pause menu kept as one instance: Create loads the prefab the first time and reactivates it
 * afterwards, and OnEnable and OnDisable do the work of opening and closing. Opening pauses the
 * game, hides the virtual keys and sets which buttons show. Closing resumes the game and brings
 * the virtual keys back after 0.5 s, creating them on phones in game scenes if none exist. In Game
 * load mode the restart button stays disabled for 5 s.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 菜单界面
/// </summary>
public class UI_Menu : MonoBehaviour
{
    public Button restartButton; //清除进度
    public Button returnToEditorButton; //返回到编辑器
    public Button returnButton; //返回按钮

    Text returnButtonText; //返回到世界文本

    static UI_Menu instance;

    /// <summary>
    /// 获取管理者
    /// </summary>
    public static UI_Menu Instance {
        get {
            return instance;
        }
    }

    void Awake()
    {
        returnButtonText = returnButton.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// 创建预制体
    /// </summary>
    public static UI_Menu Create()
    {
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_Menu").GetComponent<UI_Menu>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        return instance;
    }

    /// <summary>
    /// Counted down with unscaled time, so it keeps running independent of the game's time scale.
    /// </summary>
    float openReButtonTime = 0.0f;

    void Update()
    {
        if (openReButtonTime > 0)
        {
            openReButtonTime -= Time.unscaledDeltaTime;
            if (openReButtonTime <= 0)
            {
                restartButton.interactable = true;
            }
        }
    }

    void OnEnable()
    {
        UI_Panel.Create(transform,UI_Panel.PanelMode.Common);
        Game.Pause();

        XTween.CreateUIScale(gameObject, 0.5f);


        if (Scene.IsGameScene)
        {
            restartButton.gameObject.SetActive(true);
        }
        else
        {
            restartButton.gameObject.SetActive(false);
        }

        if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Game)
        {
            openReButtonTime = 5;
            restartButton.interactable = false;
        }

        //从编辑器中进入游戏
        if (GameData.GetInstance()!= null && (GameData.GetInstance().Gatd.ead.isEditorLevel || Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test))
        {
            returnToEditorButton.gameObject.SetActive(true);
        }
        else
        {
            returnToEditorButton.gameObject.SetActive(false);
        }
        // Checked after the editor-level test so it overrides that result: the return-to-editor
        // button is always hidden in the editor scene.
        if (Scene.IsEditorScene)
        {
            returnToEditorButton.gameObject.SetActive(false);
        }

        if (GameWorld.IsGameWorldLevel)
        {
            returnButtonText.text = "返回到世界";
        }
        else
        {
            returnButtonText.text = "返回到主菜单";
        }

        if (UI_VirtualKeyManager.Instance != null)
        {
            UI_VirtualKeyManager.Instance.Hide();
        }
    }

    void OnDisable()
    {
        Game.Recovery();

        if (UI_VirtualKeyManager.Instance != null)
        {
            Timer.Create(UI_VirtualKeyManager.Instance.Show,0.5f);
        }
        else if (Scene.IsGameScene && Data.GamePlatform == GamePlatform.Phone)
        {
            Timer.Create(CreateVirtualKeyManager,0.5f);
        }
    }

    void CreateVirtualKeyManager()
    {
        UI_VirtualKeyManager.Create(false);
    }

    public void Close() //关闭
    {
        gameObject.SetActive(false);
    }

    public void Set()
    {
        UI_SetMenu.Create();
    }

    /// <summary>
    /// 重新开始 - 弹出确认面板
    /// </summary>
    public void Restart()
    {
        // Does nothing while the restart button is still locked, so the confirmation cannot appear
        // early.
        if (!restartButton.interactable)
        {
            return;
        }

        UI_Confirmed.Create("确定要重新开始吗？","<color=red>重新开始会清除当前存档数据！</color>",Restart_);
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    void Restart_() 
    {
        if (Scene.IsGameScene)
        {
            Game.Restart();
        }
    }

    /// <summary>
    /// 返回到编辑器
    /// </summary>
    public void ReturnToEditor()
    {
        // Before the editor scene loads, this stores in static fields the current level id, the
        // camera position, the cached archive data and, if a player unit exists, its position and
        // level id.
        Close();

        GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
        GameEditor.usePos = Camera.main.transform.position;
        UI_GameEditor.CTGAD = Game.CacheGameArchiveData;

        Unit p = Unit.GetPlayerUnit();
        if (p)
        {
            UI_GameEditor.CTPos = p.GetPos();
            UI_GameEditor.CTLevelID = p.GetLevel().ld.id;
        }
        Scene.LoadScene("GameEditor_", 0.01f);
    }

    /// <summary>
    /// 返回到世界关卡
    /// </summary>
    public void ReturnToWorld()
    {
        GameWorld.ToGameWorld();
        Close();
    }

    /// <summary>
    /// 返回到主菜单 - 兼容世界关卡
    /// </summary>
    public void ReturnMainMenu()
    {
        // In a world level this returns to the world instead of quitting.
        if (GameWorld.IsGameWorldLevel)
        {
            ReturnToWorld();
            return;
        }

        Close();
        Game.Quit();
    }
}
