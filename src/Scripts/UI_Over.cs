/*
 * Shows the game-over panel. Create sets the static isOver flag and builds the panel from its
 * prefab. While the panel is enabled the game is force-paused, and disabling it resumes the game.
 * Its buttons call Game.Restart, Game.ReGame or Return, and destroying the panel clears isOver.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 失败面板
/// </summary>
public class UI_Over : MonoBehaviour {

    /// <summary>
    /// 游戏已经失败（面板打开中）
    /// </summary>
    public static bool isOver = false;

    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField]
    public Text labelText;

    /// <summary>
    /// 重新开始
    /// </summary>
    [SerializeField]
    public Button reButton;

    /// <summary>
    /// 从存档点继续
    /// </summary>
    [SerializeField]
    public Button continueButton;

    /// <summary>
    /// 返回
    /// </summary>
    [SerializeField]
    public Button returnButton;

    public static UI_Over Create()
    {
        // The flag is set before the panel is built, so it is already true when OnEnable pauses
        // the game. Only OnDestroy clears it, so a panel that is merely disabled leaves it set.
        isOver = true;
        return OBJ.CreateUI("UI/Game/UI_Over").GetComponent<UI_Over>();
    }

    void Start()
    {
        labelText.text = "游戏失败";
        reButton.onClick.AddListener(Game.Restart);
        continueButton.onClick.AddListener(Game.ReGame);
        returnButton.onClick.AddListener(Return);
    }

    void OnEnable()
    {
        Game.Pause_Force();
    }

    void OnDisable()
    {
        Game.Recovery();
    }

    void OnDestroy()
    {
        isOver = false;
    }

    /// <summary>
    /// 返回：测试时回到编辑器，否则回到主菜单
    /// </summary>
    public void Return()
    {
        if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test)
        {
            // Static fields keep their values across the scene load, so these two values outlive
            // this panel.
            GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
            GameEditor.usePos = Camera.main.transform.position;
            Scene.LoadScene("GameEditor_");
        }
        else
        {
            Game.Quit();
        }
    }
}
