/*
 * Runs one play session of a 2D game scene: it prepares data, levels, resources and player units
 * at start, tracks pause and game time, reacts to player deaths and resource limits, and handles
 * winning, restarting, quitting and saving. GameStart builds the player list and then either runs
 * GameStart_ directly when offline or hands this Game to NetGame when connected; GameStart_ resets
 * state, keeps or clears the cached archive, creates levels, registers resources and raises
 * E_GameStart. Much of the state is static and outlives a scene reload, such as the cached archive
 * data, the pause counter, the win and restart flags and the pending spawn level and point, so
 * values written by ReGame_Run or Restart_Run are read by the next GameStart_. Pause and Recovery
 * share one counter, so they have to be called in pairs. On a win, Win_Game fills the result panel
 * and may chain uploads of clearance info and a unit recording, and dialog callbacks decide when
 * the panel is shown again.
 */
using UnityEngine;
using System.Collections.Generic;

[FunctionClassInfo(Name = "游戏", Index = 0)]
public class Game : MonoBehaviour
{
    /// <summary>
    /// Init overwrites this from gli.gameMode at every GameStart_, so a value set in the inspector
    /// only lasts until the session starts.
    /// </summary>
    public GameMode gameMode;
    /// <summary>
    /// Scene reference that every static timing helper reaches through GetInstance; its time is
    /// saved on quit, restored at start and used as the clear time on a win, and its isPause flag
    /// backs StopTiming and TimingIsStop.
    /// </summary>
    public GameTime gameTime;
    /// <summary>
    /// Only written by CreatePlayerUnit_X, which assigns it once per player, so after that loop it
    /// holds the unit created last.
    /// </summary>
    public CharacterUnit player;
    /// <summary>
    /// Set to true near the end of GameStart_, just before E_GameStart fires, so handlers of that
    /// event already see IsStart as true.
    /// </summary>
    private bool isStart;
    /// <summary>
    /// Assigned in Awake; the static members read it through GetInstance, so they need a Game that
    /// has already awakened in the scene.
    /// </summary>
    private static Game instance;
    /// <summary>
    /// Stays null until GameStart_ assigns GameData.GetInstance(), which is why OnQuit and
    /// AddPlayer test it before use.
    /// </summary>
    private GameData gd;
    public delegate void D_GameEvent();
    /// <summary>
    /// Static events outlive scene reloads, so a subscriber has to remove its handler itself; this
    /// one fires once per GameStart_, after levels and resources exist.
    /// </summary>
    [FunctionInfoAttribute(Name = "游戏开始")]
    public static event D_GameEvent E_GameStart;
    public event D_GameEvent E_GameEnd;
    [FunctionInfoAttribute(Name = "游戏暂停")]
    public static event D_GameEvent E_GamePause;
    [FunctionInfoAttribute(Name = "游戏恢复")]
    public static event D_GameEvent E_GameRecovery;
    [FunctionInfoAttribute(Name = "玩家死亡", Type = "E", Explain = "玩家角色死亡时运行")]
    public static event D_GameEvent E_PlayerDeath;
    [FunctionInfoAttribute(Name = "所有玩家死亡", Type = "E", Explain = "所有玩家角色死亡时运行")]
    public static event D_GameEvent E_AllPlayerDeath;
    [FunctionInfoAttribute(Name = "全部玩家死亡", Type = "R")]
    public static bool isAllPlayerDeath = false;
    [FunctionInfoAttribute(Name = "死亡玩家数量", Type = "R")]
    public static int deathPlayerCount = 0;
    /// <summary>
    /// When true, Quit skips all network messages and simply loads the main menu.
    /// </summary>
    public static bool isServerQuit = false;
    /// <summary>
    /// Registered as the Death callback of every unit made by AddPlayerUnit. It starts from the
    /// player count and subtracts one for each unit that has no Death state. Example: two players
    /// with one unit each, one dead: the count starts at 2, the living unit takes it to 1, and
    /// isAllPlayerDeath ends false. The subtraction is per unit, so a player with two living units
    /// lowers the count by two.
    /// </summary>
    private void OnPlayerDeath()
    {
        isAllPlayerDeath = true;
        PlayerGroup pg = PlayerGroup.GetAllPlayer();
        deathPlayerCount = pg.list.Count;
        for (int i = 0; i < pg.list.Count; i++)
        {
            List<Unit> us = pg.list[i].uc.list;
            for (int i2 = 0; i2 < us.Count; i2++)
            {
                // A unit without a Death state counts as alive, which also clears the all-dead
                // flag.
                if (us[i2].GetState(UnitStateType.Death) == null)
                {
                    isAllPlayerDeath = false;
                    deathPlayerCount--;
                }
            }
        }
        // E_PlayerDeath fires on every death, while E_AllPlayerDeath fires only when the scan
        // found no living unit.
        if (E_PlayerDeath != null) E_PlayerDeath();
        if (isAllPlayerDeath && E_AllPlayerDeath != null) E_AllPlayerDeath();
    }
    [FunctionInfoAttribute(Name = "玩家重生", Type = "E", Explain = "玩家角色重生时运行")]
    public static event D_GameEvent E_PlayerRevive;
    [FunctionInfoAttribute(Name = "第一个玩家重生", Type = "E", Explain = "所有玩家死亡后，第一个玩家重生时运行")]
    public static event D_GameEvent E_FirstPlayerRevive;
    /// <summary>
    /// The flag is read before it is cleared, so E_FirstPlayerRevive fires only for the first
    /// revive after every unit died; later revives see false and only raise E_PlayerRevive.
    /// </summary>
    public static void SendPlayerReEvent()
    {
        if (isAllPlayerDeath && E_FirstPlayerRevive != null) E_FirstPlayerRevive();
        isAllPlayerDeath = false;
        if (E_PlayerRevive != null) E_PlayerRevive();
    }
    [FunctionInfoAttribute(Name = "玩家跳跃", Type = "E", Explain = "玩家角色跳跃时运行")]
    public static event D_GameEvent E_PlayerJump;
    /// <summary>
    /// Raises E_PlayerJump when at least one handler is subscribed; nothing is stored.
    /// </summary>
    public static void OnPlayerJump()
    {
        if (E_PlayerJump != null) E_PlayerJump();
    }
    /// <summary>
    /// Static load settings carried across scene loads: Init and GameStart_ read gameMode,
    /// loadMode, isRestart, clearGameArchiveData and uRecArray, and Restart_Run and ReGame_Run
    /// write its flags before the scene reloads.
    /// </summary>
    public static GameLoadInfo gli = new GameLoadInfo();
    public bool IsStart
    {
        get
        {
            return this.isStart;
        }
    }
    /// <summary>
    /// Guards OnQuit, because both OnDisable and OnApplicationQuit call it and the save must run
    /// only once.
    /// </summary>
    private bool isQuit;
    /// <summary>
    /// Stays true in this class; together with clearGameArchive it decides whether a world-mode
    /// session saves itself on quit.
    /// </summary>
    private bool saveGameArchive = true;
    /// <summary>
    /// Follows SetServerFunctionActive; UploadClearanceInfoEnd opens the world record dialog only
    /// while this is true.
    /// </summary>
    private bool saveWorldRecordInfo;
    /// <summary>
    /// Set by Ctrl+F12 after the archive is cleared, so the save on quit does not write a local
    /// world archive again.
    /// </summary>
    private bool clearGameArchive;
    /// <summary>
    /// Seconds left in the competitive end countdown, lowered by one on each one-second tick of
    /// OnCountdownRun.
    /// </summary>
    private float endCountdown;
    private Timer endCountdownTimer;
    /// <summary>
    /// Overwritten by SetServerFunctionActive; OnServerInfoLoadEnd loads recordings for playback
    /// only while it is true.
    /// </summary>
    private bool openUnitPlayback = true;
    private UnitPlaybackManager upm;
    /// <summary>
    /// Overwritten by SetServerFunctionActive and forced back to true at the start of UnitRECRun.
    /// </summary>
    private bool openREC = true;
    private WorldRecordInfo wri;
    /// <summary>
    /// Static, so it survives scene reloads; once AutoUpdateEnd records a version,
    /// OnServerInfoLoadEnd does not schedule that same version again.
    /// </summary>
    private static int lastAutoUpdateVer;
    /// <summary>
    /// Countdown in seconds until the auto-update panel opens; zero or below means idle.
    /// OnServerInfoLoadEnd sets 0.5, so the panel opens about half a second later in Update.
    /// </summary>
    private float autoUpdateTime;
    /// <summary>
    /// Speed that Recovery_ restores once the pause counter reaches zero; SetGameSpeed changes it.
    /// </summary>
    private float timeScale = 1;
    /// <summary>
    /// Paired with the unsubscribe in OnDisable, so the static event does not keep calling a
    /// disabled or destroyed Game.
    /// </summary>
    private void OnEnable()
    {
        GameResourceManager.E_OnGameResourceReachMax += OnGameResourceReachMax;
    }
    private void OnDisable()
    {
        GameResourceManager.E_OnGameResourceReachMax -= OnGameResourceReachMax;
        // Disabling the component also runs the quit save, so leaving the scene saves progress
        // even when OnApplicationQuit never runs.
        OnQuit();
    }
    private void OnApplicationQuit()
    {
        OnQuit();
    }
    /// <summary>
    /// Mirrors the last value passed to SetServerFunctionActive; OnServerInfoLoadEnd shows the
    /// world record only while it is true.
    /// </summary>
    private bool serverFunctionActiveSelf;
    /// <summary>
    /// A server broadcasts [QuitGame] and then loads the menu. A client that has already won only
    /// asks the server and returns without loading the menu here. A client that has not won closes
    /// its connection and then loads the menu. Offline, or once isServerQuit is set, it loads the
    /// menu at once.
    /// </summary>
    public static void Quit()
    {
        if (!isServerQuit)
        {
            if (NetManager.GetInstance().IsServer)
            {
                NetManager.GetInstance().SendAll(NetMessage.Create("[QuitGame]", null), null);
            }
            else if (NetManager.GetInstance().IsClient)
            {
                if (isWin)
                {
                    NetManager.GetInstance().SendToServer(NetMessage.Create("[QuitGame]", null));
                    return;
                }
                else
                {
                    NetManager.GetInstance().Close();
                }
                
            }
        }
        Scene.LoadScene("MainMenu", 0.01f);
    }
    /// <summary>
    /// Runs at most once. It does nothing before GameStart_ has set gd. It stores a recording in
    /// the cached archive only while a recorder exists and is within its time limit, otherwise it
    /// clears the cached recording, and then it saves.
    /// </summary>
    private void OnQuit()
    {

        if (isQuit) return;
        isQuit = true;
        if (gd == null) return;
        if (urec != null && !urec.IsOvertime())
        {
            CacheGameArchiveData.uri = CreateUnitRECInfo();
        }else
        {
            CacheGameArchiveData.uri = null;
        }
        
        // The server-save switch is raised only around this one SaveGame call, so other saves keep
        // the default behaviour.
        GameArchive.useServerSave = true;
        SaveGame();
        GameArchive.useServerSave = false;
        if (gd!=null)
            gd.tda.Init();
    }
    /// <summary>
    /// Playback sessions never save. Otherwise it refreshes the cached resources and time, and then
    /// writes the archive when one is keyed, or when a world-mode session has not been cleared.
    /// </summary>
    public void SaveGame()
    {
        if (gli.gameMode == GameMode.Playback) return;
        if (CacheGameArchiveData.grdList != null)
        {
            // grdList is captured at the end of LoadGameResource, so resource values are read back
            // from the same list the session registered.
            CacheGameArchiveData.grds = GameResourceManager.GetAllSaveResourceData(CacheGameArchiveData.grdList);//使用缓存的grdList状态提取资源数据更加准确
        }
        CacheGameArchiveData.time = gameTime.GetTime();
        // A keyed archive is always written; without a key, only world-mode sessions auto-save,
        // and only if Ctrl+F12 has not cleared them and saveGameArchive is still true.
        if (gd.GameArchiveKey != null || (!clearGameArchive && saveGameArchive && gd.Gatd.isWorldMode))//本地模式从游戏退出时自动保存游戏存档
        {
            Save();
        }
        
    }
    /// <summary>
    /// Copies the cached archive data into gd before writing, so the file holds whatever
    /// CacheGameArchiveData holds at that moment, not gd's earlier Gad.
    /// </summary>
    public void Save()
    {
        gd.Gad = CacheGameArchiveData;
        GameArchive.Save(gd);
    }
    /// <summary>
    /// Overwrites any earlier instance, so GetInstance always returns the Game that awoke last.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Only reports missing game data; the session itself starts in GameStart.
    /// </summary>
    void Start()
    {
        if (GameData.GetInstance() == null)
        {
            UI_InfoBox.Create("游戏加载失败！","游戏文件不完整！");
            return;
        }
    }
    /// <summary>
    /// Reads the stored resolution settings and applies them through Data.SetResolution.
    /// </summary>
    void Start_()
    {
        Data.ResolutionData rd = Data.GetResolutionData();
        Data.SetResolution(rd);
    }
    void Update()
    {
        // Ctrl+F12 wipes the archive for this game and sets clearGameArchive, so quitting
        // afterwards does not save a world archive again.
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F12))
        {
            clearGameArchive = true;
            GameArchive.Clear(gd);
        }
        AddPlayer();
        if(XInput.IsPressEscKey() && Scene.IsGameScene)
        {
            // Esc closes the open menu when at most one UI node is counted; otherwise it opens the
            // menu only when no UI node is counted.
            if (UI_Menu.Instance && UI_Menu.Instance.gameObject.activeSelf && UI_NodeManager.NMCount <= 1)
            {
                UI_Menu.Instance.Close();
            }else
            {
                if (UI_NodeManager.NMCount <= 0) UI_Menu.Create();
            }
        }
        // Fires once: after the value drops to zero or below it stays there until
        // OnServerInfoLoadEnd sets it again.
        if(autoUpdateTime > 0)
        {
            autoUpdateTime -= Time.deltaTime;
            if(autoUpdateTime <= 0)
            {
                UI_ServerDownPanel up = UI_ServerDownPanel.Create(gd.gid.id, gd.gid.GetFileFullPath(), AutoUpdateEnd);
                up.autoClose = true;
                up.SetLabel("自动更新");
            }
        }
    }
    /// <summary>
    /// Function keys toggle players by ID: the key name is "F" + (i + 1), so ID 1 uses F2 and ID 12
    /// uses F13. An existing player is removed together with its info entry and unit; a missing one
    /// is added only if KeyManager has a key set for that ID.
    /// </summary>
    private void AddPlayer()
    {
        // Only works after GameStart_ has set gd, and only when the game data allows players to
        // join mid-game.
        if (gd == null || !gd.Gatd.canAddPlayersInTheGame) return;
        for (int i = 1; i <= 12; i++)
        {
            if (XInput.IsPressKey("F" + (i + 1)))
            {
                if (PlayerManager.GetPlayer_ID(i))
                {
                    Player p = PlayerManager.GetPlayer_ID(i);
                    PlayerManager.Remove(p);
                    PlayerManager.gamePlayerInfoArray = Tool.ArrayDeleteObject<PlayerInfo>(PlayerManager.gamePlayerInfoArray, p.GetPlayerInfo());
                    RemovePlayerUnit(p);
                }else
                {
                    if (KeyManager.keyExist(i))
                    {
                        PlayerInfo pi = PlayerInfoManager.GetInstance().Get(i);
                        Player p = PlayerManager.Add(pi);
                        PlayerManager.gamePlayerInfoArray = Tool.ArrayAddObject<PlayerInfo>(PlayerManager.gamePlayerInfoArray, p.GetPlayerInfo());
                        AddPlayerUnit(p);
                    }else
                    {
                        UI_InfoPanel.AddInfo("<color=red>没有足够的按键控制！若你想更多的玩家加入，请到按键设置中添加</color>",-1);
                    }
                    
                }
                
            }
        }
    }
    /// <summary>
    /// Creates the player's character at the archive's spawn point. It falls back to the "Player"
    /// unit data when the configured role is missing or its unit type is not "CU", because the
    /// result is cast to CharacterUnit. It then sets skin, tags, camera target and spawn data, and
    /// registers OnPlayerDeath.
    /// </summary>
    private void AddPlayerUnit(Player player)
    {
        CharacterUnit cu;
        UnitData rd = gd.uda.GetUnitData(gd.Gatd.playerRole);
        if (rd == null || rd.unitType != "CU")
        {
            rd = gd.uda.GetUnitData("Player");
        }
        cu = (CharacterUnit)Unit.Create(rd, gd.Gad.InitPoint, null);
        if (NetManager.GetInstance().IsConnect())
        {
            // In a networked game, units of players who are not local are frozen in all rigidbody
            // axes, so the local physics does not move them.
            if (!player.GetPlayerInfo().IsLocalPlayer)
            {
                //遥控器玩家被冻结不动
                cu.r2d.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
        // Players with an odd index get the "Player2" animation data; for example index 1 uses it
        // and index 0 keeps the default.
        if (player.GetPlayerIndex() % 2 != 0) cu.SetUnitAnimation(gd.ada.GetAnimationData("Player2"));//角色皮肤
        cu.SetCollisionLayer("Player");
        // Shifts the unit 0.01 along negative z from the spawn point's depth.
        cu.transform.position -= new Vector3(0, 0, 0.01f);
        player.uc.SelectUnit(cu);
        cu.SetTag("Player");
        cu.IsPlayerUnit = true;
        cu.SetPlayer(player);
        // A player can carry several target types at once: the main player gets MainPlayer and
        // HostPlayer, and a local player also gets LocalPlayer.
        if (player.IsMainPlayer())
        {
            cu.UD.AddTargetType("MainPlayer");
            cu.UD.AddTargetType("HostPlayer");
        }
        if (player.IsLocalPlayer)
        {
            cu.UD.AddTargetType("LocalPlayer");
        }


        // The floating name label appears when connected or when more than one player exists; the
        // join message is posted only in World mode.
        bool addNameUnit = false;
        if (NetManager.GetInstance().IsConnect()) addNameUnit = true;
        if (PlayerManager.GetPlayerCount() > 1)
        {
            if (gameMode == GameMode.World)
            {
                UI_InfoPanel.AddInfo("<color=blue>[" + player.GetPlayerName() + "]</color> 加入了游戏！", -1);
            }
            addNameUnit = true;
        }
        if (addNameUnit)
        {
            UI_FloatingText uift = UI_FloatingTextManager.CreateFloatingText(player.GetPlayerName(), cu.transform);
            uift.SetTarget_Unit(cu);
            uift.SetOffset(cu.GetSize_Scale(new Vector2(0, 0.3f), true));
        }

        // Offline, the camera follows every player unit; when connected, it follows only local
        // players' units.
        if (!NetManager.GetInstance().IsConnect() || (NetManager.GetInstance().IsConnect() && player.IsLocalPlayer))
        {
            GameCamera.GetInstance().clt.AddTarget(cu.transform);
        }
        player.SetSpawnLevel(gd.Gad.InitLevel);
        player.SetSpawnPoint(gd.Gad.InitPoint);
        // In playback mode the unit is stripped of skills, hidden and the game is paused; this
        // Pause raises the shared counter, so a later Recovery is needed, and CreatePlayerUnit
        // stops after the first player, so it happens once.
        if(gli.gameMode == GameMode.Playback)
        {
            cu.RemoveAllSkill();
            cu.SetActive(false);
            UI_InfoPanel.AddInfo("<color=yellow>加载录像回放中...</color>", -1);
            Pause();
        }
        cu.AddUnitEventCallback(UnitEvent.Death, OnPlayerDeath);
    }
    /// <summary>
    /// Reads the player's first unit, so it needs that unit to exist; the unit is removed from the
    /// camera targets before it is deleted.
    /// </summary>
    public void RemovePlayerUnit(Player player)
    {
        Unit u = player.uc.GetUnit(0);
        UI_InfoPanel.AddInfo("<color=red>[" + player.GetPlayerName() + "]</color> 离开了游戏！", -1);
        GameCamera.GetInstance().clt.RemoveTarget(u.transform);
        u.Delete();
    }

    /// <summary>
    /// A pending static initPoint is used once and then reset to the NullVector2 sentinel. The
    /// camera mode is set before units are added as targets, and in playback mode only the first
    /// player gets a unit.
    /// </summary>
    public void CreatePlayerUnit()
    {
        if (initPoint != Data.NullVector2)
        {
            gd.Gad.InitPoint = initPoint;
            initPoint = Data.NullVector2;
        }
        GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockTransform);
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            AddPlayerUnit(PlayerManager.GetInstance().list[i]);
            if (gli.gameMode == GameMode.Playback) break;
        }
        // An editor start position is applied only when not uploading a game and only once,
        // because the level ID and position are reset after the move.
        if (!UI_GameEditor.isUploadGame && GameEditor.useLevelId != null && GameEditor.usePos != Data.NullVector2)
        {
            MovePlayerUnitToLevel(LevelManager.SelectLevel(LevelManager.GetLevel(GameEditor.useLevelId)), GameEditor.usePos);
            GameEditor.useLevelId = null;
            GameEditor.usePos = Data.NullVector2;
        }
    }
    /// <summary>
    /// Ignores a second call while a countdown timer already exists; otherwise it starts a looping
    /// one-second timer.
    /// </summary>
    void SetEndCountdown(float time)
    {
        if (endCountdownTimer) return;
        endCountdown = time;
        UI_InfoPanel.AddInfo("开始倒计时！", 60).color = Color.yellow;
        endCountdownTimer = Timer.Create(OnCountdownRun, 1.0f);
        endCountdownTimer.isLoop = true;

    }
    /// <summary>
    /// Shows the current value and then lowers it. Starting from 10, the ticks show 10 down to 1
    /// and the eleventh tick, seeing 0, wins and deletes the timer. winPlayer is null by then, so
    /// Win_Game skips the scoring branch and opens the panel.
    /// </summary>
    void OnCountdownRun()
    {
        if (endCountdown <= 0)
        {
            UI_InfoPanel.AddInfo("结束！", 60).color = Color.green;
            Win();
            endCountdownTimer.Delete();
            endCountdownTimer = null;
        }
        else
        {
            UI_InfoPanel.AddInfo((int)endCountdown + "...", 60);
        }
        endCountdown--;
    }
    /// <summary>
    /// Another way to spawn players. Outside a game world, a missing initPoint falls back to the
    /// data's origin position. Every player gets the "Player" unit data, the layer is set directly
    /// on the unit's object, and the labels read "1P", "2P" and so on when there is more than one
    /// player.
    /// </summary>
    public void CreatePlayerUnit_X()
    {
        if (initPoint == Data.NullVector2 && !GameWorld.IsGameWorld)
        {
            initPoint = GameData.GetInstance().od.originPos.ToVector3();
        }
        if (initPoint != Data.NullVector2)
        {
            gd.Gad.InitPoint = initPoint;
            initPoint = Data.NullVector2;
        }
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            player = (CharacterUnit)Unit.Create(gd.uda.GetUnitData("Player"), gd.Gad.InitPoint, null);
            player.uc.gameObject.layer = LayerMask.NameToLayer("Player");
            player.transform.position -= new Vector3(0, 0, 0.01f);
            PlayerManager.GetInstance().list[i].uc.SelectUnit(player);
            player.SetTag("Player");
            player.IsPlayerUnit = true;
            GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockTransform);
            GameCamera.GetInstance().clt.AddTarget(player.transform);
            if (PlayerManager.GetInstance().list.Count > 1)
                UI_FloatingTextManager.CreateFloatingText(i + 1 + "P", player.transform).SetOffset(player.GetSize_Scale(new Vector2(0, 0.3f), true));
        }
        if (GameEditor.useLevelId != null && GameEditor.usePos != Data.NullVector2)
        {
            Debug.Log(GameEditor.useLevelId + "===" + GameEditor.usePos);
            MovePlayerUnitToLevel(LevelManager.SelectLevel( LevelManager.GetLevel(GameEditor.useLevelId)), GameEditor.usePos);
            GameEditor.useLevelId = null;
            GameEditor.usePos = Data.NullVector2;
        }
    }
    /// <summary>
    /// Static pending spawn point; NullVector2 means none is pending. It is set through InitPoint,
    /// for example by ReGame_Run, and used by CreatePlayerUnit or CreatePlayerUnit_X.
    /// </summary>
    private static Vector2 initPoint = Data.NullVector2;
    /// <summary>
    /// A server broadcasts [RestartGame] and restarts itself, a client only sends the request to
    /// the server, and an offline game restarts at once.
    /// </summary>
    public static void Restart()
    {
        if (NetManager.GetInstance().IsConnect())
        {
            if(NetManager.GetInstance().IsServer)
            {
                NetManager.GetInstance().SendAll(NetMessage.Create("[RestartGame]"), null);
                Restart_Run();
            }else
            {
                NetManager.GetInstance().SendToServer(NetMessage.Create("[RestartGame]"));
            }
        }else
        {
            Restart_Run();
        }
    }
    /// <summary>
    /// Set by ReGame_Run and cleared in GameStart_; while true, ReGame ignores new requests, and
    /// GameStart_ keeps the cheat flags.
    /// </summary>
    static bool isReGame;
    /// <summary>
    /// The flags make the next GameStart_ treat the load as a restart and clear the cached archive
    /// data, so progress and time start from zero.
    /// </summary>
    public static void Restart_Run()
    {
        Scene.LoadGameScene();
        gli.isRestart = true;
        gli.clearGameArchiveData = true;
    }
    /// <summary>
    /// Mirrors Restart's network routing, but for a restart that keeps progress.
    /// </summary>
    public static void ReGame()
    {
        if (isReGame) return;
        if (NetManager.GetInstance().IsConnect())
        {
            if (NetManager.GetInstance().IsServer)
            {
                NetManager.GetInstance().SendAll(NetMessage.Create("[ReGame]"), null);
                ReGame_Run();
            }
            else
            {
                NetManager.GetInstance().SendToServer(NetMessage.Create("[ReGame]"));
            }
        }
        else
        {
            ReGame_Run();
        }
    }
    /// <summary>
    /// Keeps progress: it records the current level, the archive's spawn point and the cached
    /// archive data, and leaves clearGameArchiveData false, so the next GameStart_ keeps the cache
    /// and LoadGameResource restores resource values from it.
    /// </summary>
    public static void ReGame_Run()
    {
        isReGame = true;
        InitLevel = LevelManager.CurrentLevel;
        InitPoint = GameData.GetInstance().Gad.SpawnPoint;
        InitGameArchiveData = CacheGameArchiveData;//重新开始时获取缓存的GameArchiveData
        Scene.LoadGameScene();
        gli.clearGameArchiveData = false;
    }
    /// <summary>
    /// Does nothing until a playback manager exists.
    /// </summary>
    public void SetUnitPlaybackEnable(bool be)
    {
        if (upm)
        {
            if (be)
            {
                upm.UnPause();
            }else
            {
                upm.Pause();
            }
        }
    }
    /// <summary>
    /// The start frame is the recorded time divided by the fixed time step; for example 12 seconds
    /// at 0.02 gives frame 600. A saved time of 0 falls back to the current clock. Playback starts
    /// paused if timing is stopped.
    /// </summary>
    void OnUnitRECLoadEnd()
    {
        if (gd.GetUnitRECInfoArray() != null)
        {
            float recTime = CacheGameArchiveData.time;
            if (recTime == 0) recTime = gameTime.GetTime();
            upm = UnitPlaybackManager.Create(gd.GetUnitRECInfoArray(), (int)(recTime / Time.fixedDeltaTime));
            if (gli.gameMode == GameMode.Playback)
                upm.LockUnitPlayback(Unit.GetPlayerUnit());
            SetUnitPlaybackEnable(!TimingIsStop());
        }
        else
        {
            UI_InfoPanel.AddInfo("无录像回放！", -1);
        }
    }
    /// <summary>
    /// Schedules an auto update only when the server version is newer than the local one and
    /// differs from the last version already updated. When server info is present, server features
    /// are switched on, and the world record and level info are posted for 10 seconds.
    /// </summary>
    void OnServerInfoLoadEnd()
    {
        if (gd.GetServerGameInfo() != null)
        {
            if (gd.GetServerGameInfo().autoUpdate || gd.Gatd.autoUpdate)
            {
                if (gd.GetServerGameInfo().ver != lastAutoUpdateVer && gd.GetServerGameInfo().ver > gd.gid.ver)
                {
                    autoUpdateTime = 0.5f;
                }
            }
            SetServerFunctionActive(true);
            if (serverFunctionActiveSelf && gd.GetServerGameInfo().wri != null)
            {
                wri = gd.GetServerGameInfo().wri;
                UI_InfoPanel.AddInfo("[ 世界纪录 ]\n名字：" + wri.worldRecordName + "\n时间：" + wri.worldRecordTime, 10);

            }
            if (gd.gid.IsCPPath)
            {
                UI_InfoPanel.AddInfo("——————————\n[ 关卡信息 ]\n名字：" + gd.gid.name + "\n作者：" + gd.gid.author + "\n通关率：" + (int)(gd.GetServerGameInfo().GetCR() * 100) + "%", 10);
            }
        }
        // Recordings are loaded only while the cached time is under UnitREC.MAXRECTIME and every
        // playback switch allows it; this runs even when no server info arrived.
        if (CacheGameArchiveData.time < UnitREC.MAXRECTIME && openUnitPlayback && ExtendedSetInfoData.GetInstance().openPlayback && gd.Gatd.unUnitPlayback == false)
        {
            gd.LoadUnitRECInfo(OnUnitRECLoadEnd, gli.uRecArray);
        }
    }
    /// <summary>
    /// Set by ReGame_Run and read through GameArchiveData during the next start; GameStart_ clears
    /// it right after E_GameStart.
    /// </summary>
    public static GameArchiveData InitGameArchiveData
    {
        get
        {
            return initGameArchiveData;
        }
        set
        {
            initGameArchiveData = value;
        }
    }
    /// <summary>
    /// Falls back lazily to the current GameData's archive when empty; Init sets it to null so each
    /// session binds to its own GameData.
    /// </summary>
    public static GameArchiveData CacheGameArchiveData
    {
        get
        {
            if (cacheGameArchiveData == null) cacheGameArchiveData = GameData.GetInstance().Gad;
            return cacheGameArchiveData;
        }
        set
        {
            cacheGameArchiveData = value;
        }
    }
    private static GameArchiveData initGameArchiveData;
    private static GameArchiveData cacheGameArchiveData;//缓存GameData下的GameArchiveData，保存游戏存档时以此数据为准
    /// <summary>
    /// Prefers the archive carried over by ReGame_Run, otherwise the current GameData's archive.
    /// </summary>
    public static GameArchiveData GameArchiveData
    {
        get
        {
            if (initGameArchiveData != null) return initGameArchiveData;
            return GameData.GetInstance().Gad;
        }
    }
    /// <summary>
    /// Null outside a game world.
    /// </summary>
    public static GameArchiveData WorldGameArchiveData
    {
        get
        {
            if (GameWorld.gameWorldData != null)
                return GameWorld.gameWorldData.Gad;
            return null;
        }
    }
    /// <summary>
    /// Starts a recorder when none exists and game time is under the limit; otherwise it binds the
    /// existing recorder to the current player unit and resumes it. The recorder is created only
    /// when recording is enabled, the game allows it and a player unit exists.
    /// </summary>
    private void UnitRECRun()
    {
        openREC = true;
        if (openREC && ExtendedSetInfoData.GetInstance().openREC && gd.Gatd.unUnitREC == false && Unit.GetPlayerUnit()!=null  )
        {
            if (urec == null && GetGameTime() < UnitREC.MAXRECTIME)
            {
                // The created recorder is not kept here; the urec getter later finds it through
                // UnitRECManager by game ID.
                UnitREC.Create(Unit.GetPlayerUnit(), gd.gid.id);
            }
            else if(urec!=null)
            {
                urec.SetUnit(Unit.GetPlayerUnit());
                urec.UnPause();
            }
            
        }
    }
    /// <summary>
    /// Reading this has side effects. Past MAXRECTIME it drops the cached recording and returns
    /// null. If no recorder is registered for this game but a cached recording exists, it rebuilds
    /// one aligned to the current game time. In every case the cached recording is cleared, so
    /// OnQuit writes it again after reading.
    /// </summary>
    private static UnitREC urec
    {
        get
        {
            if (GetGameTime() >= UnitREC.MAXRECTIME)
            {
                CacheGameArchiveData.uri = null;
                return null;
            }
            UnitREC u = UnitRECManager.Get(GetInstance().gd.gid.id);
            if (u == null)
            {
                UnitRECInfo uri = CacheGameArchiveData.uri;
                if (uri != null)
                {
                    u = UnitREC.Create(Unit.GetPlayerUnit(), GetInstance().gd.gid.id);
                    u.SetURAS(uri.uras);
                    u.SetRECTime(GetGameTime());
                    Debug.Log(u + "___" + GetGameTime());
                    CacheGameArchiveData.uri = null;
                }
            }else
            {
                CacheGameArchiveData.uri = null;
            }
            return u;
        }

    }
    /// <summary>
    /// Resets the per-session static flags and the pause counter, and unbinds the cached archive so
    /// it rebinds to the new GameData.
    /// </summary>
    private void Init()
    {
        isAllPlayerDeath = false;
        deathPlayerCount = 0;
        isWin = false;
        if (gli != null)
        {
            gameMode = gli.gameMode;
        }
        CacheGameArchiveData = null;
        pauseCount = 0;
        deathPlayerCount = 0;
    }
    /// <summary>
    /// Recording, playback, world record uploads and the record display are switched together by
    /// one flag.
    /// </summary>
    private void SetServerFunctionActive(bool be)
    {
        openREC = be;
        openUnitPlayback = be;
        saveWorldRecordInfo = be;
        serverFunctionActiveSelf = be;
    }
    /// <summary>
    /// The player list is built from gamePlayerInfoArray before the start is handed off, so both
    /// the offline and the networked start see the same players.
    /// </summary>
    public void GameStart()
    {
        PlayerManager.Create(PlayerManager.gamePlayerInfoArray);
        if (!NetManager.GetInstance().IsConnect())
        {
            GameStart_();
        }else
        {
            NetGame.GetInstance().SetGame(this);
        }
    }
    /// <summary>
    /// Stops early if no game data is loaded. The order of steps matters: the archive is cleared
    /// before the clock is restored from it, and levels and resources exist before E_GameStart
    /// fires.
    /// </summary>
    public void GameStart_()
    {
        Debug.Log("GameStart");
        UI_InfoPanel.ClearInfo();
        this.Init();
        gd = GameData.GetInstance();
        if (gd == null || gd.IsNullData()) return;
        // Server features first follow the game path flag; OnServerInfoLoadEnd may switch them on
        // once server info arrives.
        SetServerFunctionActive(gd.gid.IsBelvanexPath);
        gd.Gli = gli;
        gd.Init();
        // Only the vertical gravity comes from the game data; horizontal gravity is set to zero.
        Physics2D.gravity = new Vector2(0, gd.Gatd.gravity);
        
        // Cheat and item flags are reset on a fresh start but kept across ReGame, which sets
        // isReGame before the reload.
        if(!isReGame)
        {
            isUseItem = false;
            isUseCoder = false;
            isInvincible = false;
        }
        isReGame = false;//确认重新开始
        // The cache is cleared when there is no archive key, or when a keyed game restarts, and
        // only if clearing was requested or the game data asks for it. Example: an offline ReGame
        // without a key keeps the cache, because clearGameArchiveData is false.
        if ((gd.GameArchiveKey == null) || (gd.GameArchiveKey != null && gli.isRestart))//世界模式运行重新开始时gli.isRestart为true
        {
            if ((gli.clearGameArchiveData || gd.Gatd.startClearCGAD))
            {
                Debug.Log("清除缓存存档-" + gd.gid.name);
                InitGameArchiveData = null;
                gd.Gad.time = 0;//清除时间数据
                gd.Gad = null;
                gd.canLoadGameArchiveData = false;

                // Removes the recorder so a cleared session does not keep its old recording.
                if (urec != null) urec.Delete();
            }
          
        }
        // These flags are used up here, so the next start does not repeat the restart or
        // clearance.
        gli.isRestart = false;
        gd.isClearance = false;
        isUseCoder = gd.Gad.isUseCoder;
        // Server info is loaded only offline.
        if (!NetManager.GetInstance().IsConnect())
        gd.LoadServerGameInfo(OnServerInfoLoadEnd);
        // Variable stores are emptied before data loads, so values from the previous session do
        // not carry over.
        VarManager.varDataDic.Clear();
        EventManager.varDataDic.Clear();

        if (gd.Gatd.isWorldMode)
        {
            GameWorld.GameWorldData = gd;
            gd.gid.IsGameWorld = true;
        }
        gd.LoadData(false);
        Create(gd);
        LoadGameResource();
        gd.tda.RegisterEvent();

        isStart = true;
        if (E_GameStart != null)
            E_GameStart();
        // Cleared only after LoadGameResource has used it, so later reads of GameArchiveData fall
        // back to the current GameData's archive.
        InitGameArchiveData = null;
        // Restores the clock from the cached archive; this is 0 after a clear, because the archive
        // time was reset.
        gameTime.SetTime(CacheGameArchiveData.time);
        UnitRECRun();
        UserInfo userInfo = User.GetUserInfo();
        
        if(userInfo == null)
            UI_InfoPanel.AddInfo("注意：当前账号未登入！", -1);
        // For custom loads, warns when the level was made with a newer game version than this one.
        if(gli.loadMode == GameLoadInfo.GameLoadMode.Custom || gli.loadMode == GameLoadInfo.GameLoadMode.Custom_Net)
        {
            if (gd.gid.gVer > Data.GetGameVer())
            {
                UI_InfoPanel.AddInfo("注意：这个关卡是由更高的版本 (" + gd.gid.gVer +") 创建的\n因此可能会出现空数据或者报错的情况\n" + "", -1);
            }
        }
    }
    /// <summary>
    /// Registers Gold, Diamond, Star, Death, an optional Save, one score entry per player in
    /// Competitive, and Time, then overwrites values saved in GameArchiveData. Competitive hides
    /// Gold, Diamond and Death. Diamond shows only in a game world, and Star is hidden outside one.
    /// </summary>
    private void LoadGameResource()
    {
        GameResourceData grd = null;
        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Gold&Idle&1", false);
        grd.name = "Gold";
        grd.value = 0;
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        grd.score = 50;
        if (gameMode == GameMode.Competitive)
            grd.isShow = false;
        GameResourceManager.AddResourceData(grd);
        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Diamond&Idle&1", false);
        grd.name = "Diamond";
        grd.value = 0;
        if (GameWorld.IsGameWorld) grd.isShow = true;
        else grd.isShow = false;
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        grd.score = 300;
        if (gameMode == GameMode.Competitive)
            grd.isShow = false;
        GameResourceManager.AddResourceData(grd);
        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Star", false);
        grd.name = "Star";
        grd.value = 0;
        grd.score = 100;
        if (!GameWorld.IsGameWorld) grd.isShow = false;
        GameResourceManager.AddResourceData(grd);
        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Death", false);
        grd.name = "Death";
        grd.value = 0;
        grd.OverstepBaseValueColor = Color.white;
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        grd.score = -20;
        if (gameMode == GameMode.Competitive)
            grd.isShow = false;
        GameResourceManager.AddResourceData(grd);
        // A positive base death count colours the counter green; a positive maximum lets
        // OnGameResourceReachMax end the game once the maximum is reached.
        if(GameData.GetInstance().Gatd.baseDeath > 0)
        {
            grd.baseValue = GameData.GetInstance().Gatd.baseDeath;
            grd.defaultColor = Color.green;
        }
        if (GameData.GetInstance().Gatd.maxDeath > 0)
        {
            grd.maxValue = GameData.GetInstance().Gatd.maxDeath;
            
        }
        // The Save counter exists only when the game data sets a positive base or maximum for
        // saves.
        if(GameData.GetInstance().Gatd.baseSave > 0 || GameData.GetInstance().Gatd.maxSave > 0)
        {
            grd = new GameResourceData();
            grd.icon = SpriteManager.GetSprite("Savepoint", false);
            grd.name = "Save";
            grd.value = 0;
            grd.OverstepBaseValueColor = Color.white;
            GameResourceManager.AddResourceData(grd);
            grd.baseValue = GameData.GetInstance().Gatd.baseSave;
            grd.defaultColor = Color.green;
            if (GameData.GetInstance().Gatd.maxSave > 0)
            {
                grd.maxValue = GameData.GetInstance().Gatd.maxSave;

            }
        }
        // In Competitive mode, each player gets an icon-less resource named after them.
        if (gameMode == GameMode.Competitive)
        {
            for (int i = 0; i < PlayerManager.GetPlayerCount(); i++)
            {
                grd = new GameResourceData();
                grd.icon = SpriteManager.GetSprite("", false);
                grd.name = PlayerManager.GetPlayer(i).GetPlayerName();
                grd.value = 0;
                grd.useIcon = false;    
                GameResourceManager.AddResourceData(grd);
            }
        }
        grd = new GameResourceData();
        grd.icon = SpriteManager.GetSprite("Timer", false);
        grd.name = "Time";
        grd.value = 0;
        grd.useAnimation = false;
        grd.sm = GameResourceData.ShowMode.Time;
        grd.OverstepBaseValueColor = Color.white;
        grd.wsm = GameResourceData.WorldSaveMode.Extra;
        GameResourceManager.AddResourceData(grd);
        // The same Time resource is shared with gameTime and the game UI, so both display and
        // limit checks use one value.
        gameTime.timeGRD = grd;
        UI_Game.GetInstance().timeGRD = grd;
        if(GameData.GetInstance().Gatd.baseTime > 0)
        {
            grd.baseValue = GameData.GetInstance().Gatd.baseTime;
            grd.defaultColor = Color.green;
        }
        if (GameData.GetInstance().Gatd.timeLimit > 0)
        {
            grd.maxValue = GameData.GetInstance().Gatd.timeLimit;
        }

        // Saved resources that are not registered yet are created from the saved name and icon
        // before their values are set, so extra resources survive a reload.
        GameArchiveData g = GameArchiveData;
        if (g != null && g.grds != null)
        {
            for (int i = 0; i < g.grds.Length; i++)
            {
                grd = GameResourceManager.GetResourceData(g.grds[i].name);
                if (grd == null)
                {
                    grd = new GameResourceData();
                    grd.name = g.grds[i].name;
                    grd.icon = g.grds[i].icon;
                    GameResourceManager.AddResourceData(grd);
                }
                GameResourceManager.SetResource(grd, g.grds[i].value);
            }
        }
        //保存全局资源
        CacheGameArchiveData.grdList = GameResourceManager.GetResourceDataList();
    }
    /// <summary>
    /// Only the Time and Death resources end the game; an assigned De_OnGameResourceReachMax
    /// replaces the default failure screen.
    /// </summary>
    void OnGameResourceReachMax()
    {
        GameResourceData grd = GameResourceManager.triggerResourceData;
        Debug.Log(grd + grd.name);
        if (grd == null) return;
        if(grd.name == "Time" || grd.name == "Death")
        {
            if (De_OnGameResourceReachMax != null)
            {
                De_OnGameResourceReachMax(grd);
            }else
            {
                Over();
            }
        }
    }
    #region 静态函数
    /// <summary>
    /// Remembers the installed server version so the same update is not offered again.
    /// </summary>
    private void AutoUpdateEnd(UI_ServerDownPanel sdp)
    {
        UI_InfoBox.Create("自动更新完成", "重新进入游戏后生效");
        if (gd != null && gd.GetServerGameInfo() != null)
        {
            lastAutoUpdateVer = gd.GetServerGameInfo().ver;
        }
    }
    /// <summary>
    /// When assigned, this handler runs instead of Over when Time or Death reaches its maximum.
    /// </summary>
    public delegate void D_OnGameResourceReachMax(GameResourceData grd);
    [HideInInspector]
    public D_OnGameResourceReachMax De_OnGameResourceReachMax;
    public static Game GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Only the levels are deleted.
    /// </summary>
    public static void Delete()
    {
        LevelManager.Delete();
    }

    public static void Create(GameData gd)
    {
        if (gd == null) return;
        CreateLevel(gd);
    }
    private static Level toLevel;
    private static Vector2 toLevelPos;
    /// <summary>
    /// Pauses first and stores the target in static fields; the move itself runs after the filter
    /// transition, or at once when time is zero or below. MovePlayerUnitToLevel_ calls Recovery,
    /// which balances the Pause. A second call before then overwrites the target.
    /// </summary>
    [FunctionInfoAttribute(Name = "移动所有玩家单位到指定关卡" , Text = "移动所有玩家单位到·关卡的·位置,过度时间·")]
    public static void MovePlayerUnitToLevel(Level level,Vector2 pos ,float time = 1f)
    {
        Pause();
        toLevel = level;
        toLevelPos = pos;
        if(time > 0)
        {
            UI_FilterPanel.Create(time, MovePlayerUnitToLevel_);
        }else
        {
            MovePlayerUnitToLevel_();
        }
    }
    [FunctionInfoAttribute(Name = "设置游戏时间" ,Text = "设置游戏时间为·")]
    public static void SetGameTime(float time)
    {
        GetInstance().gameTime.SetTime(time);
    }
    [FunctionInfoAttribute(Name = "游戏时间",Text = "游戏时间",Type = "R")]
    public static float GetGameTime()
    {
        return GetInstance().gameTime.GetTime();
    }
    /// <summary>
    /// Moves every unit of every player and clears its forces, selects the level, resets the
    /// camera, and stores the target as the archive's initial level and point and as each player's
    /// spawn, so later respawns happen there.
    /// </summary>
    private static void MovePlayerUnitToLevel_()
    {
        Recovery();
        for (int j = 0; j < PlayerManager.GetInstance().list.Count; j++)
        {
            for (int i = 0; i < PlayerManager.GetInstance().list[j].uc.list.Count; i++)
            {
                PlayerManager.GetInstance().list[j].uc.list[i].SetLevel(toLevel);
                PlayerManager.GetInstance().list[j].uc.list[i].SetPosAndClearForce(toLevelPos);
            }
        }
        LevelManager.SelectLevel(toLevel);
        GameCamera.GetInstance().clt.Set(false);
        GameData.GetInstance().Gad.InitLevel = toLevel;
        GameData.GetInstance().Gad.InitPoint = toLevelPos;
        PlayerGroup pg = PlayerGroup.GetAllPlayer();
        for (int i = 0; i < pg.list.Count; i++)
        {
            pg.list[i].SetSpawnLevel(toLevel);
            pg.list[i].SetSpawnPoint(toLevelPos);
        }
    }
    public static Vector2 InitPoint { get { return initPoint; } set { initPoint = value; } }
    public static string InitLevelID { set { initLevelID = value;} }
    /// <summary>
    /// Resolves the stored level ID and falls back to LevelManager.GetInitLevel when no ID is set
    /// or no level matches; the setter stores only the level's data ID.
    /// </summary>
    public static Level InitLevel
    {
        get
        {
            Level l = null;
            if (initLevelID != null)
            {
                l = LevelManager.GetLevel(initLevelID);
            }
            if (!l)
            {
                l = LevelManager.GetInitLevel();
            }
            return l;
        }
        set
        {
            initLevelID = value.ld.id;
        }
    }
    private static string initLevelID;
    /// <summary>
    /// Copies each level's offsets into its game-only offset fields only in the game scene. A
    /// pending initLevelID is applied once and then cleared, and the archive's initial level is
    /// selected at the end.
    /// </summary>
    public static void CreateLevel(GameData gd)
    {

        if (gd.lda == null) return;
        LevelData[] lda = gd.lda.ldArray;
        for (int i = 0; i < lda.Length; i++)
        {
            LevelData ld = lda[i];
            if (Scene.IsGameScene)
            {
                lda[i].upOffset_Game = lda[i].upOffset;
                lda[i].downOffset_Game = lda[i].downOffset;
                lda[i].leftOffset_Game = lda[i].leftOffset;
                lda[i].rightOffset_Game = lda[i].rightOffset;
            }
            Level l = LevelManager.CreateLevel(ld);
        }
        if (initLevelID != null)
        {
            gd.Gad.InitLevel = InitLevel;
            initLevelID = null;
        }
        LevelManager.SelectLevel(gd.Gad.InitLevel);
    }
    [FunctionInfoAttribute( Name = "设置世界重力" , Text = "设置世界重力为·")]
    public static void SetGravity(Vector2 v)
    {
        Physics2D.gravity = v;
    }
    [FunctionInfoAttribute( Name = "世界重力",Type = "R",Text = "世界重力")]
    public static Vector2 GetGravity()
    {
        return Physics2D.gravity;
    }
    [FunctionInfoAttribute(Name = "停止计时")]
    public static void StopTiming()
    {
        GetInstance().gameTime.isPause = true;
        GetInstance().SetUnitPlaybackEnable(false);
    }
    [FunctionInfoAttribute(Name = "恢复计时")]
    public static void StartTiming()
    {
        GetInstance().gameTime.isPause = false;
        GetInstance().SetUnitPlaybackEnable(true);
    }
    [FunctionInfoAttribute(Name = "计时是停止的",Type = "R")]
    public static bool TimingIsStop()
    {
        return GetInstance().gameTime.isPause;
    }
    /// <summary>
    /// Raised only during Pause_Force, which lets Pause freeze time even in a networked game.
    /// </summary>
    private static bool isForcePause = false;
    public static void Pause_Force()
    {
        isForcePause = true;
        Pause();
        isForcePause = false;
    }
    private static int pauseCount;
    [FunctionInfoAttribute(Name = "暂停", Explain = "暂停游戏")]
    public static void Pause()
    {
        if (!Scene.IsGameScene)
        {
            Time.timeScale = 0;
            return;
        }
        pauseCount++;
        if (pauseCount > 0)
        {
            if (isForcePause || !NetManager.GetInstance().IsConnect())
            {
                Time.timeScale = 0;
                if (E_GamePause != null) E_GamePause();
            }
        }
    }
    [FunctionInfoAttribute(Name = "恢复", Explain = "恢复游戏")]
    public static void Recovery()
    {
        if (!Scene.IsLoadScene && !GameManager.IsQuit)
        {
            Timer.Create_DelayFrame(Recovery_, 0);
        }else
        if (!Scene.IsLoadScene)
        {
            Recovery_();
        }

    }
    /// <summary>
    /// Lowers the counter and, once it is at zero or below, restores the stored game speed instead
    /// of 1. Outside the game scene, or with no Game, it sets time to 1 without touching the
    /// counter.
    /// </summary>
    public static void Recovery_()
    {
        if (!Scene.IsGameScene || !GetInstance())
        {
            Time.timeScale = 1;
            return;
        }
        pauseCount--;
        if (pauseCount <= 0)
        {
            Time.timeScale = GetInstance().timeScale;
            if (E_GameRecovery != null) E_GameRecovery();
        }
    }
    [FunctionInfoAttribute(Name = "是暂停的", Explain = "游戏是暂停的" ,Type = "R")]
    public static bool IsPause()
    {
        if (Time.timeScale <= 0)
        {
            return true;
        }
        return false;
    }
    [FunctionInfoAttribute(Name = "设置游戏速度", Text = "设置游戏速度为·")]
    public static void SetGameSpeed(float timeScale = 1)
    {
        GetInstance().timeScale = timeScale;
        Time.timeScale = GetInstance().timeScale ;
    }
    [FunctionInfoAttribute(Name = "游戏速度", Text = "游戏速度")]
    public static float GetGameSpeed()
    {
        return GetInstance().timeScale;
    }
    /// <summary>
    /// Set when a non-competitive, non-cheat win finishes; Quit reads it to decide how a client
    /// leaves.
    /// </summary>
    public static bool isWin = false;
    public static Player winPlayer;
    /// <summary>
    /// Number of competitive finishes so far; it picks the score tier for each new finisher.
    /// </summary>
    public int winPlayerCount;
    /// <summary>
    /// A server broadcasts the winner's ID and runs the win, a client only sends the ID to the
    /// server, and an offline game runs the win at once.
    /// </summary>
    public static void Win_Net(Player winPlayer)
    {
        Game.winPlayer = winPlayer;
        if (NetManager.GetInstance().IsConnect())
        {
            if (NetManager.GetInstance().IsServer)
            {
                NetManager.GetInstance().SendAll(NetMessage.Create("[Win]", winPlayer.GetPlayerID()), null);
                Win_Run();
            }
            else
            {
                NetManager.GetInstance().SendToServer(NetMessage.Create("[Win]", winPlayer.GetPlayerID()));
            }
        }
        else
        {
            Win_Run();
        }
    }
    [FunctionInfoAttribute(Name = "胜利", Explain = "让游戏直接胜利")]
    public static void Win()
    {
        Win_Run();
    }
    public static void Win_Run()
    {
        Win_Game();
        
    }
    public static void UserCoder()
    {
        GameData.GetInstance().Gad.isUseCoder = true;
    }
    public static bool isUseCoder = false;
    public static bool isUseItem = false;
    public static bool isInvincible = false;
    /// <summary>
    /// In Competitive, each finisher scores 500, 300, 200 and then 100 points in order. While
    /// players remain it starts a 10-second countdown and returns. Example with 3 players: the
    /// first gets 500 and starts the countdown, the second gets 300, and the third gets 200 and,
    /// with the count now 3, opens the panel.
    /// </summary>
    private static void Win_Game()
    {
        
        GetInstance().gd.isClearance = true;
        if(GetInstance().gameMode == GameMode.Competitive && winPlayer != null)
        {
            GetInstance().winPlayerCount++;
            if(GetInstance().winPlayerCount == 1)
            {
                winPlayer.AddScore(500);
            }else if(GetInstance().winPlayerCount == 2)
            {
                winPlayer.AddScore(300);
            }
            else if (GetInstance().winPlayerCount == 3)
            {
                winPlayer.AddScore(200);
            }
            else
            {
                winPlayer.AddScore(100);
            }
            winPlayer = null;
            if (PlayerManager.GetPlayerCount() > GetInstance().winPlayerCount)
            {
                GetInstance().SetEndCountdown(10);
                return;
            }
        }
        wp = UI_WinPanel.Create();

        GameArchiveData.ClearanceData cd = new GameArchiveData.ClearanceData();
        cd.useTime = GetInstance().gameTime.GetTime();
        cd.gameID = GameData.GetInstance().egid.id;
        cd.grds = GameResourceManager.GetAllSaveResourceData(null);
        if(GetInstance().gameMode == GameMode.Competitive)
        {
            // Sorts the players by descending score by swapping pairs, so rank 1 is listed first.
            Player[] ps = PlayerManager.GetAllPlayer();
            for (int i = 0; i < ps.Length; i++)
            {
                for (int i2 = i + 1; i2 < ps.Length; i2++)
                {
                    if(ps[i].GetScore() < ps[i2].GetScore())
                    {
                        Player p = ps[i];
                        ps[i] = ps[i2];
                        ps[i2] = p;
                    }
                }
            }
            for (int i = 0; i < ps.Length; i++)
            {
                UI_WinInfoFrame frame = wp.AddInfo("第" + (i + 1) + "名：" + ps[i].GetPlayerName() + " - 得分：" + ps[i].GetScore());
            }
            
        }else
        {
            GameResourceData grdDeath = cd.GetGameResourceData("Death");
            GameResourceData grdSave = cd.GetGameResourceData("Save");
            GameResourceData grdTime = cd.GetGameResourceData("Time");
            GameResourceData grdGold = cd.GetGameResourceData("Gold");
            GameResourceData grdDiamond = cd.GetGameResourceData("Diamond");
            GameResourceData grdStar = cd.GetGameResourceData("Star");
            int star = 0;

            UI_WinInfoFrame frame = null;
            // Without cheats, each goal with a positive base gets a row, shown green when met; for
            // Death and Time a lower value is better, for the others a higher one.
            if (!isUseCoder)
            {
                if (grdGold != null && grdGold.baseValue > 0)
                {
                    frame = wp.AddInfo("金币：" + grdGold.value + " / " + grdGold.baseValue);
                    if (grdGold.value >= grdGold.baseValue)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                if (grdDeath != null && grdDeath.baseValue > 0)
                {
                    frame = wp.AddInfo("死亡次数：" + grdDeath.value + " / " + grdDeath.baseValue);
                    if (grdDeath.value <= grdDeath.baseValue)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                if (grdTime != null && grdTime.baseValue > 0)
                {
                    frame = wp.AddInfo("时间：" + grdTime.value + " / " + grdTime.baseValue);
                    if (grdTime.value <= grdTime.baseValue)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                if (grdDiamond != null && grdDiamond.baseValue > 0)
                {
                    frame = wp.AddInfo("钻石：" + grdDiamond.value + " / " + grdDiamond.baseValue);
                    if (grdDiamond.value >= grdDiamond.baseValue)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                if (grdStar != null && grdStar.baseValue > 0)
                {
                    frame = wp.AddInfo("星星：" + grdStar.value + " / " + grdStar.baseValue);
                    if (grdStar.value >= grdStar.baseValue)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                if (grdDeath != null)
                {
                    frame = wp.AddInfo("一命通关" );
                    if (grdDeath.value <= 0)
                    {
                        frame.SetColor(Color.green);
                    }
                }
                // Up to seven stars: each check counts when its resource is missing, has a
                // negative base or meets its base; Star counts when any star was collected, and a
                // last star counts for zero deaths. Example: Death 2 of base 3, Gold 10 of base
                // 20, and no other resources gives 4 stars.
                if (grdDeath == null || (grdDeath != null && (grdDeath.value <= grdDeath.baseValue || grdDeath.baseValue < 0)))
                {
                    star++;
                }
                if (grdGold == null || (grdGold != null && (grdGold.value >= grdGold.baseValue || grdGold.baseValue < 0)))
                {
                    star++;
                }
                if (grdTime == null || (grdTime != null && (grdTime.value <= grdTime.baseValue || grdTime.baseValue < 0)))
                {
                    star++;
                }
                if (grdDiamond == null || (grdDiamond != null && (grdDiamond.value >= grdDiamond.baseValue || grdDiamond.baseValue < 0)))
                {
                    star++;
                }
                if (grdStar != null && grdStar.value > 0)
                {
                    star++;
                }
                if (grdSave == null || (grdSave != null && (grdSave.value >= grdSave.baseValue || grdSave.baseValue < 0)))
                {
                    star++;
                }
                if (grdDeath == null || (grdDeath != null && grdDeath.value == 0))
                {
                    star++;
                }
                isWin = true;
                // Clearance info is uploaded only when logged in, not in Test mode and with one
                // player; a five-second minimum keeps the panel up until the reply. Item use sends
                // the upload without timing data.
                if (User.GetUserInfo() != null && gli.loadMode != GameLoadInfo.GameLoadMode.Test && PlayerManager.GetPlayerCount() <= 1)
                {
                    wp.SetMinShowTime(5);
                    JsonTI jti = new JsonTI();
                    jti.content = GetInstance().gd.gid.id;
                    jti.type = "<SGI_C>";
                    jti.userInfo = User.GetUserInfo();
                    if (!isUseItem)
                    {
                        jti.ci = new ClearanceInfo();
                        jti.ci.v = GetInstance().gd.gid.ver;
                        jti.ci.time = cd.useTime;
                        jti.ci.grds = cd.grds;
                    }
                    ClientControl.Send(jti, UploadClearanceInfoEnd);

                }
            }else
            {
                // The cheat path leaves star at 0, so the grade is computed from zero stars.
                frame = wp.AddInfo("作弊！");
                frame.SetColor(Color.green);
            }
            cd.star = star;
            frame = wp.AddInfo("最终评分：" + cd.GetGrade().grade);
            frame.SetColor(cd.GetGrade().color);
        }
        // Stored both in gd and in the cached archive, so the next SaveGame keeps the clearance.
        GetInstance().gd.Cd = cd;
        CacheGameArchiveData.CD = cd;
      
    }
    /// <summary>
    /// A reply of "UREC", with no item used and record saving enabled, opens the record dialog,
    /// marked as a new record when the player ranks first; a ranking list in the reply is shown as
    /// well.
    /// </summary>
    private static void UploadClearanceInfoEnd(JsonTI jti)
    {
        CacheGameArchiveData.CD.isUpDataToServerEnd = true;
        wp.SetMinShowTime(0);
        canUpRec = true;
        if (jti.content == "UREC" && !isUseItem && GetInstance().saveWorldRecordInfo)
        {
            UpURECIB(jti.rl!=null && jti.rl.playerRanking == 1);
        }
        if(jti.rl != null)
        {
            UI_RankingList.Create(null, jti.rl, false);
        }
    }
    /// <summary>
    /// Moves the win panel back to its centre anchor.
    /// </summary>
    private static void OnCloseRankingList()
    {
        if (wp != null)
        {
            wp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }
    static UI_InfoBox worldRecordIB;
    /// <summary>
    /// Shows the previous record next to the new one when the old record is known, hooks the close
    /// handler, and starts the recording upload right away.
    /// </summary>
    private static void UpURECIB(bool isNewWR = false)
    {
           
        if(isNewWR)
        {
            if(GetInstance().wri!=null)
            {
                worldRecordIB = UI_InfoBox.Create("新世界纪录！", "<b>名字：<color=blue>[" + GetInstance().wri.worldRecordName + "]</color>  >>>  <color=red>[" + User.GetUserInfo().name + "]</color>\n用时：<color=blue>[" + GetInstance().wri.worldRecordTime + "]</color>  >>>  <color=red>[" + GetInstance().gameTime.GetTime() + "]</color></b>");
            }else
            {
                worldRecordIB = UI_InfoBox.Create("新世界纪录！", "<b>名字：<color=red>[" + User.GetUserInfo().name + "]</color>\n用时：<color=red>[" + GetInstance().gameTime.GetTime() + "]</color></b>");
            }
        }else
        {
            worldRecordIB = UI_InfoBox.Create("上传通关信息", string.Empty);
        }
        worldRecordIB.E_OnClose += OnCloseWorldRecordIB;
        
        worldRecordIB.SetMinShowTime(5);
        UploadWorldRecordEnd_();
    }
    private static void UploadWorldRecordEnd(JsonTI jti)
    {
        UploadWorldRecordEnd_();
    }
    /// <summary>
    /// Retry from the confirm dialog: recreates the record dialog when none exists, then runs the
    /// upload step.
    /// </summary>
    private static void ReUploadWorldRecordREC()
    {
        if (worldRecordIB == null)
        {
            UpURECIB(false);
        }
        UploadWorldRecordEnd_();
    }
    /// <summary>
    /// Returns null without a recorder or a logged-in user; a waitFrame of 0 means no gap between
    /// playback frames.
    /// </summary>
    private static UnitRECInfo CreateUnitRECInfo()
    {
        if (urec == null || User.GetUserInfo() == null) return null;
        return new UnitRECInfo() { playerID = User.GetUserInfo().id, playerName = User.GetUserInfo().name, waitFrame = 0/*设置回放间隔的帧数*/, uras = urec.GetURAS()}; 
    }
    /// <summary>
    /// True only after the server answered "Y" to the recording upload; it decides whether closing
    /// the dialog offers a retry.
    /// </summary>
    private static bool UploadWorldRecordRECEnd = false;
    /// <summary>
    /// Does nothing without a record dialog. It uploads only while a recorder exists and is within
    /// its time limit; otherwise it notes that upload is not possible and clears canUpRec, so
    /// closing the dialog goes straight to the win panel.
    /// </summary>
    private static void UploadWorldRecordEnd_()
    {
        Debug.Log(urec + "_____" + worldRecordIB);
        if (worldRecordIB == null) return;
        if (worldRecordIB.GetContent() != null && worldRecordIB.GetContent().Length > 0)
        {
            worldRecordIB.SetContent(worldRecordIB.GetContent() + "\n\n");
        }
        if (urec != null && !urec.IsOvertime() && worldRecordIB != null) 
        {
            UploadWorldRecordRECEnd = false;
            worldRecordIB.SetContent(worldRecordIB.GetContent() + "<color=green>上传录像中，请稍后！</color>");
            JsonTI jti = new JsonTI();
            jti.content = GetInstance().gd.gid.id;
            jti.type = "<GFREC>";
            jti.uri = CreateUnitRECInfo();
            ClientControl.Send(jti, OnUnitRECInfoUploadEnd);
            worldRecordIB.SetMinShowTime(5);
        }
        else
        {
            worldRecordIB.SetContent(worldRecordIB.GetContent() + "<color=green>不满足上传录像条件！</color>");
            worldRecordIB.SetMinShowTime(0);
            canUpRec = false;
        }
    }
    /// <summary>
    /// Cleared when no recording can be uploaded, so OnCloseWorldRecordIB shows the panel without
    /// asking to retry.
    /// </summary>
    static bool canUpRec = true;
    /// <summary>
    /// Shows the win panel once the upload has finished or cannot happen; otherwise it asks whether
    /// to retry and pauses, and ShowWP's Recovery later balances that Pause.
    /// </summary>
    private static void OnCloseWorldRecordIB()
    {
        if (UploadWorldRecordRECEnd || !canUpRec)
        {
            ShowWP();
        }else
        {
            UI_Confirmed confirm = UI_Confirmed.Create("是否重试", "当前没有完成世界纪录影像的上传，是否需要重试", null);
            confirm.E_OnClickOKButton += ReUploadWorldRecordREC;
            confirm.E_OnClickNoButton += ShowWP;
            Pause(); 
        }
    }
    private static void ShowWP()
    {
        Recovery();
        if (wp)
        {
            wp.gameObject.SetActive(true);
        }
    }
    static UI_WinPanel wp;
    /// <summary>
    /// Only a reply of "Y" counts as success; either way the dialog's minimum display time is
    /// lifted.
    /// </summary>
    private static void OnUnitRECInfoUploadEnd(JsonTI jti)
    {
        if(worldRecordIB != null)
        {
            if (jti.content == "Y")
            {
                worldRecordIB.SetContent(worldRecordIB.GetContent() + "\n<color=green>上传成功！</color>");
                UploadWorldRecordRECEnd = true;
            }else
            {
                worldRecordIB.SetContent(worldRecordIB.GetContent() + "\n<color=red>上传失败！</color>");
            }
            worldRecordIB.SetMinShowTime(0);
        }
        
    }
    [FunctionInfoAttribute(Name = "失败", Explain = "让游戏直接失败")]
    public static void Over()
    {
        UI_Over.Create();
    }
    #endregion

}
