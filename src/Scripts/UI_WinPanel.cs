/*
 * Level-complete panel shown over a paused game, offering return, retry, next level and, for
 * signed-in players, a like or dislike vote. Enabling it force-pauses the game and disabling it
 * resumes it; SetMinShowTime can lock all buttons until an unscaled countdown in Update runs out.
 * The next-level button appears only when GameData reports a next level and no level return info
 * is set. NextLevel loads that level from its file, or first downloads it from the server and then
 * calls itself again; Return chooses the editor, the game world or quitting depending on how the
 * game was loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;

/// <summary>
/// 胜利面板
/// </summary>
public class UI_WinPanel : MonoBehaviour {

    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField]
    public Text labelText;

    /// <summary>
    /// 内容
    /// </summary>
    [SerializeField]
    public Text contentText;

    [SerializeField]
    public GridLayoutGroup grid;

    [SerializeField]
    public Button returnButton;

    /// <summary>
    /// 下一关
    /// </summary>
    [SerializeField]
    public Button nextButton;

    /// <summary>
    /// 评价按钮
    /// </summary>
    [SerializeField]
    public Button evaluateButton;

    [SerializeField]
    public Button reButton;

    /// <summary>
    /// 最小显示时间
    /// </summary>
    float minShowTime = 0;

    /// <summary>
    /// 已经（取消）赞的标记
    /// </summary>
    bool isLike = false;

    /// <summary>
    /// 已经（取消）踩的标记
    /// </summary>
    bool isDisLike = false;

    /// <summary>
    /// 下一关信息
    /// </summary>
    GameData.NextGameInfo ngi;

    UI_ServerDownPanel sdp;

    // Use this for initialization
    void Start ()
    {
        returnButton.onClick.AddListener(Return);
        nextButton.onClick.AddListener(NextLevel);
        reButton.onClick.AddListener(ReLevel);
        evaluateButton.onClick.AddListener(OnClickEvaluateButton);
        SetEvaluateButton();

        // With no next level or with return info present the next button is hidden; otherwise it
        // becomes the current navigation node.
        if (GameData.GetInstance().GetNextGameInfo(false) == null || GameWorld.levelReturnInfo != null)//没有下一关
        {
            nextButton.gameObject.SetActive(false);
        }
        else
        {
            nextButton.gameObject.SetActive(true);
            UI_NodeManager nodeManager = GetComponent<UI_NodeManager>();
            if (nodeManager)
            {
                nodeManager.SetCurrentNode(nextButton.GetComponent<UI_Node>(), false);
            }
        }
    }

    /// <summary>
    /// 更新，以设置按钮是否可用
    /// </summary>
    void Update()
    {
        if(minShowTime>0)
        {
            // Unscaled time keeps the countdown independent of Time.timeScale.
            minShowTime -= Time.unscaledDeltaTime;
            if (minShowTime <= 0)
            {
                SetMinShowTime(0);
            }
        }
    }

    /// <summary>
    /// 设置最小显示时间
    /// </summary>
    /// <param name="time"></param>
    public void SetMinShowTime(float time)
    {
        // Zero or less unlocks all four buttons; a positive value locks them until Update counts
        // it down, so 1.5 keeps them locked for about 1.5 real seconds.
        minShowTime = time;
        if (minShowTime <= 0)
        {
            returnButton.interactable = true;
            reButton.interactable = true;
            evaluateButton.interactable = true;
            nextButton.interactable = true;
        }
        else
        {
            returnButton.interactable = false;
            reButton.interactable = false;
            evaluateButton.interactable = false;
            nextButton.interactable = false;
        }
    }

    void OnEnable()
    {
        // Paired with Recovery in OnDisable, so the game stays paused while the panel is active.
        Game.Pause_Force();
        XTween.CreateUIScale(this.gameObject, 0.5f);
    }

    void OnDisable()
    {
        Game.Recovery();
    }

    public static UI_WinPanel Create()
    {
        UI_WinPanel winPanel = OBJ.CreateUI("UI/Game/UI_WinPanel").GetComponent<UI_WinPanel>();

        return winPanel;
    }

    void SetEvaluateButton()
    {
        evaluateButton.gameObject.SetActive(false);
        // The vote button is shown only for a logged-in user, a level whose IsBelvanexPath is
        // false, and available server info; the current vote flags come from that info.
        if (GameData.GetInstance().gid.IsBelvanexPath == false && User.GetUserInfo() != null)
        {
            ServerGameInfo sgi = GameData.GetInstance().GetServerGameInfo();
            if (sgi != null)
            {
                evaluateButton.gameObject.SetActive(true);
                isLike = sgi.isLike;
                isDisLike = sgi.isDisLike;
            }
        }
    }

    /// <summary>
    /// 点击评价按钮
    /// </summary>
    void OnClickEvaluateButton()
    {
        UI_SelectBoxPanel select = UI_SelectBoxPanel.Create("评价关卡");
        select.E_OnSelect += OnClickEvaluateButtonEnd;
        UI_SelectBox have = select.Add("赞");
        // The text colour shows an existing vote: blue for like, red for dislike, black otherwise.
        if (isLike)
            have.SetTextColor(Color.blue);
        else
            have.SetTextColor(Color.black);
        have = select.Add("踩");
        if (isDisLike)
            have.SetTextColor(Color.red);
        else
            have.SetTextColor(Color.black);
        select.AddCanacel();
    }

    void OnClickEvaluateButtonEnd(UI_SelectBox sb)
    {
        JsonTI json = new JsonTI();
        // Index 0 toggles like and index 1 toggles dislike; the message carries the level id as
        // label and the user id as content. For any other index the type stays unset, but the
        // message is still sent.
        if (sb.index == 0)
        {
            json.type = "<Like>";
            // The local flag flips at once, without waiting for a server reply.
            isLike = !isLike;
        }
        else if (sb.index == 1)
        {
            json.type = "<DisLike>";
            isDisLike = !isDisLike;
        }
        json.label = GameData.GetInstance().gid.id;
        json.content = User.GetUserInfo().id;

        ClientControl.Send(json);
    }

    public void SetContent(string content)
    {
        
    }

    public UI_WinInfoFrame AddInfo(string content)
    {
        UI_WinInfoFrame f = UI_WinInfoFrame.Create(grid.transform);
        f.SetContent(content);

        return f;
    }

    public void ReLevel()
    {
        UI_Confirmed.Create("再次挑战？", "确定要再次挑战吗？", ReLevel_);
    }

    void ReLevel_()
    {
        Game.Restart();
    }

    public void NextLevel()
    {
        // The next-level info is fetched once and cached, so the call made after a download reuses
        // it.
        if (ngi == null)
        {
            ngi = GameData.GetInstance().GetNextGameInfo(true);//获取下一关的ID
        }
        if (ngi != null)//如果有下一关
        {
            Debug.Log(ngi.gamePath);
            GameData gd = GameEditor.GameFileToGameData(ngi.gamePath);

            // When the level file gives no data but a server id exists, the id is cleared before
            // downloading, so the retry made from OnDownEnd does not start a second download.
            if(gd == null && ngi.gameID != null)
            {
                string value = ngi.gameID;
                ngi.gameID = null;
                sdp = UI_ServerDownPanel.Create(value, ngi.gamePath, OnDownEnd);
                return;
            }
            
            // Clearance is saved while GameData still holds the level just finished, before it is
            // replaced by the next one.
            GameWorld.SaveClearanceData(GameData.GetInstance(), ngi);

            GameData.SetInstance_NextGame(gd);
            // unSaveItem is read before LoadGameScene and written back after it, together with the
            // World load mode.
            bool unSaveItem = Game.gli.unSaveItem;
            Scene.LoadGameScene();
            Game.gli.loadMode = GameLoadInfo.GameLoadMode.World;
            Game.gli.unSaveItem = unSaveItem;
        }
    }

    void OnDownEnd(UI_ServerDownPanel sdp_)
    {
        // The download panel is closed before NextLevel is retried with the cached info.
        if(sdp!=null)
        {
            sdp.Close();
        }
        NextLevel();
    }

    public void Return()
    {     
        // Test runs return to the editor scene at the current level and camera position; runs with
        // game world data save clearance and go back to the world; anything else quits the game.
        if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Test)
        {
            GameEditor.useLevelId = LevelManager.CurrentLevel.ld.id;
            GameEditor.usePos = Camera.main.transform.position;
            Scene.LoadScene("GameEditor_");
        }
        else if(GameWorld.gameWorldData !=null)
        {
            GameWorld.SaveClearanceData(GameData.GetInstance(), ngi);
            GameWorld.ToGameWorld();
        }
        else
        {
            Game.Quit();
        }
    }
}
