/*
 * Runs scene changes through a persistent loader object. The static LoadScene records the target
 * name, fires ES_OnLoadSceneStart and creates a DontDestroyOnLoad "LoadScenes" object with this
 * component, normally routing through the "Load" scene. There OnLevelLoad may start GameData
 * loading. Update waits out the delay and the data load, then requests the target. When the target
 * arrives, OnLevelLoad fires the end events, starts Game for a Game target and destroys the
 * loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Scene : MonoBehaviour
{

    public delegate void D_OnLoadSceneEnd();
    /// <summary>
    /// These static hooks outlive each loader. The start hook fires on every LoadScene request, and
    /// the end hook fires when a target scene finishes loading.
    /// </summary>
    public static D_OnLoadSceneEnd ES_OnLoadSceneStart;
    public static D_OnLoadSceneEnd ES_OnLoadSceneEnd;

    // 场景是否处于加载中
    private static bool isLoadScene = false;

    // 加载场景次数(用于音乐的不重复记录次数,因音乐名会重复)
    private static int loadSceneCount;

    // 跳转场景的时间
    private float goToTime = 0;

    private GameData gd;

    // 音频列表
    private List<AudioData> adList = new List<AudioData>();

    // 加载所有数据是否结束
    private bool isLoadAllDataEnd = true;

    public event D_OnLoadSceneEnd E_OnLoadSceneEnd;

    /// <summary>
    /// 获取场景是否处于加载中
    /// </summary>
    public static bool IsLoadScene
    {
        get { return isLoadScene; }
    }

    void Start()
    {
        // Resets the time scale so the scaled deltaTime countdown in Update keeps advancing even
        // if the previous scene paused time.
        Time.timeScale = 1;
    }

    void Update()
    {
        if (goToTime > 0)
        {
            goToTime -= Time.deltaTime;
        }

        // 如果goTime小于0且数据加载结束, 跳转场景
        if (goToTime <= 0 && isLoadAllDataEnd)
        {
            // Cleared first so later frames do not request the scene again.
            isLoadAllDataEnd = false;
            LoadScene();
        }
    }

    /// <summary>
    /// IsLoadScene reports true while a loader is enabled; OnDisable, including on destruction,
    /// clears it.
    /// </summary>
    void OnEnable()
    {
        // 场景加载完成时会触发该函数
        SceneManager.sceneLoaded += OnLevelLoad;

        // 设置场景处于加载中
        isLoadScene = true;
    }

    void OnDisable()
    {
        // 场景加载完成时会触发该函数
        SceneManager.sceneLoaded -= OnLevelLoad;
        // 设置场景没有加载中
        isLoadScene = false;
    }

    #region
    // 加载场景名
    private static string sceneName = "GameEditor_";

    // 获取是否为游戏场景 //
    public static bool IsGameScene
    {
        // The scene checks compare the requested target name, which is set when a load is
        // requested, so IsGameScene is already true during the Load scene.
        get
        {
            return (Scene.sceneName == "Game") ? true : false;
        }
    }

    // 获取是否为首页场景 //
    public static bool IsMainMenuScene
    {
        get
        {
            return (Scene.sceneName == "MainMenu") ? true : false;
        }
    }

    // 获取是否为编辑器场景 //
    public static bool IsEditorScene
    {
        get
        {
            return (Scene.sceneName == "GameEditor_") ? true : false;
        }
    }

    public static string SceneName
    {
        get { return Scene.sceneName; }
    }

    // 获取加载场景次数 //
    public static int LoadSceneCount
    {
        get { return Scene.loadSceneCount; }
    }
    #endregion

    /// <summary>
    /// 进入编辑场景
    /// </summary>
    public static void ToEditorScene()
    {
        Scene.LoadScene("GameEditor_", 0.01f);
    }

    public class ServerDownInfo
    {
        public string id;
        public string downPath;
    }

    // 异步下载游戏 //
    public static void LoadGameScene_Server(ServerDownInfo sdi)
    {

    }

    // 下载游戏 //
    private void DownGame(string id, string downPath)
    {

    }

    // 下载游戏结束 //
    private void DownGameEnd()
    {
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    public static void LoadGameScene(D_OnLoadSceneEnd callback = null)
    {
        Scene s = Scene.LoadScene("Game", 0.01f);

        if (null != callback)
        {
            // Subscribed on this loader only, so the callback runs once, when Game has loaded, and
            // goes away with the loader.
            s.E_OnLoadSceneEnd += callback;
        }
    }

    // 加载游戏场景
    public static void LoadGameScene(string gameFileName)
    {
        GameEditor.loadFileName = gameFileName;
        Scene.LoadScene("Game", 0.01f);
    }

    // 加载场景 场景名 === 场景在build设置内指定的名字 //
    public static Scene LoadScene(string scenesName, float goToTime = 0.01f)
    {
        if (null != ES_OnLoadSceneStart)
        {
            ES_OnLoadSceneStart.Invoke();
        }

        ClientControl.Close(false);
        NetManager.GetInstance().InitCallback();

        // Game.gli is reinitialised for Game loads, but its loadMode and gameMode survive the
        // reset.
        if (scenesName == "Game")
        {
            GameLoadInfo.GameLoadMode loadMode = Game.gli.loadMode;
            GameMode mode = Game.gli.gameMode;
            Game.gli.Init();
            Game.gli.loadMode = loadMode;
            Game.gli.gameMode = mode;
        }

        // 创建加载场景对象
        Scene s = new GameObject("LoadScenes").AddComponent<Scene>();
        Scene.sceneName = scenesName;
        // The loader must survive the switch to Load and to the target to receive their
        // sceneLoaded callbacks.
        DontDestroyOnLoad(s.gameObject);

        // A zero or negative delay loads the target directly. Otherwise the Load scene shows
        // first, and Update loads the target once the delay runs out.
        if (goToTime <= 0)
        {
            Scene.LoadScene();
        }
        else
        {
            s.goToTime = goToTime;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
        }

        return s;
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    private static void LoadScene() // 加载场景 //
    {
        // 增加使用次数
        Scene.loadSceneCount++;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scene.sceneName);
    }

    private static void LoadScene_()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scene.sceneName);
    }

    private void OnLevelLoad(UnityEngine.SceneManagement.Scene scene, LoadSceneMode lsm)
    {
        // On arriving in Load with a Game target and non-empty data, the target load is held back
        // until GameData reports that all data has loaded.
        if (scene.name == "Load")
        {
            // 如果是加载游戏场景, 加载数据
            if (Scene.sceneName == "Game")
            {
                gd = GameData.GetInstance();

                if (gd != null && gd.IsNullData() == false)
                {
                    isLoadAllDataEnd = false;

                    // 加载所有数据结束回调
                    gd.E_OnLoadAllDataEnd += OnLoadAllDataEnd;
                    gd.LoadData(false);
                }
            }

            return;
        }

        if (goToTime <= 0)
        {
            if (null != ES_OnLoadSceneEnd)
            {
                ES_OnLoadSceneEnd();
            }

            // 加载场景结束的回调
            if (null != E_OnLoadSceneEnd)
            {
                E_OnLoadSceneEnd();
            }

            if (Scene.sceneName.Equals("Game"))
            {
                Game.GetInstance().GameStart();
            }
            else if (Scene.sceneName.Equals("GameEditor_"))
            {

            }

            Destroy(this.gameObject);
        }
    }

    private void OnLoadAllDataEnd()
    {
        // 取消事件绑定
        gd.E_OnLoadAllDataEnd -= OnLoadAllDataEnd;
        // Lets Update go on to the target scene.
        isLoadAllDataEnd = true;
        Debug.Log("AllDataLoadEnd");
    }
}
