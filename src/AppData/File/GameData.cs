/*
 * Holds everything loaded for one game (its info, attributes, archive and data arrays) and keeps a
 * current instance, plus a temporary instance that takes precedence in GetInstance. LoadData fills
 * missing parts through Init and loads each data array. It applies stored attribute changes to
 * internal data and counts end events, so that E_OnLoadAllDataEnd fires once, after every array,
 * including ones that finish in later frames, has finished. Server game info and recordings are
 * fetched through ClientControl and cached for their getters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏数据：一个游戏文件夹的全部内容
/// </summary>
public class GameData
{
    /// <summary>
    /// 下一关的信息
    /// </summary>
    public class NextGameInfo
    {
        /// <summary>
        /// 下一关的ID（本地没有时用来下载）
        /// </summary>
        public string gameID;

        /// <summary>
        /// 下一关的游戏文件夹
        /// </summary>
        public string gamePath;
    }

    //当前的游戏数据
    private static GameData instance;
    //临时使用的游戏数据（例如游戏文件浏览器显示游戏信息时）
    private static GameData instance_ED;

    public delegate void D_OnLoadAllDataEnd();

    /// <summary>
    /// 所有数据加载结束
    /// </summary>
    public event D_OnLoadAllDataEnd E_OnLoadAllDataEnd;

    public GameInfoData gid;
    public ExtendedGameInfoData egid;
    private GameAttributeData gatd;
    public OriginData od;
    public LevelDataArray lda;
    public UnitDataArray uda;
    public SkillDataArray sda;
    public SpriteDataArray spda;
    public ItemDataArray ida;
    public AnimationDataArray ada;
    public AudioDataArray auda;
    public GameBackgroundDataArray gbda;
    public TriggerDataArray tda;
    public AssociatedAttributesDataArray aada;

    /// <summary>
    /// 本次通关的数据
    /// </summary>
    public GameArchiveData.ClearanceData Cd;

    /// <summary>
    /// 是否通关
    /// </summary>
    public bool isClearance;

    //存档键
    private string gameArchiveKey;

    /// <summary>
    /// 存档键（世界模式按加载方式，选择了存档栏时按存档栏），为空时不保存存档
    /// </summary>
    public string GameArchiveKey
    {
        get
        {
            // An explicit key takes priority. Without one, slot 2 gives "存档2". When there is
            // neither a key nor a slot, the result is null and no archive is saved.
            if (gameArchiveKey == null && gameArchiveIndex >= 0)
            {
                return "存档" + gameArchiveIndex;
            }
            return gameArchiveKey;
        }
        set
        {
            gameArchiveKey = value;
        }
    }

    /// <summary>
    /// 可以从存档加载
    /// </summary>
    public bool canLoadGameArchiveData = true;

    /// <summary>
    /// 存档栏
    /// </summary>
    public GameArchiveArrayData gameArchiveDataArray;

    /// <summary>
    /// 使用的存档栏
    /// </summary>
    public int gameArchiveIndex = -1;

    private GameArchiveData gad;
    private GameLoadInfo gli;
    private bool isLoadData;
    private int loadDataCount;
    private ServerGameInfo sgi;
    private UnitRECInfo[] uris;
    private NextGameInfo ngi;

    /// <summary>
    /// 游戏属性
    /// </summary>
    public GameAttributeData Gatd
    {
        get
        {
            // Created on first access, so a game stored without attributes reads the defaults.
            if (gatd == null)
                gatd = new GameAttributeData();
            return gatd;
        }
        set
        {
            gatd = value;
        }
    }

    /// <summary>
    /// 游戏存档（没有时从存档加载或新建）
    /// </summary>
    public GameArchiveData Gad
    {
        get
        {
            if (gad == null)
            {
                // The archive is loaded only when loading is allowed and the game has an id.
                // Otherwise, or when nothing loads, a new archive marked isNewArchiveData is
                // created; in both cases its gd field is set to this object.
                if (canLoadGameArchiveData && egid != null && egid.id != null)
                {
                    gad = GameArchive.Load(this);
                }
                if (gad == null)
                {
                    gad = new GameArchiveData();
                    gad.isNewArchiveData = true;
                }
                gad.gd = this;
            }
            return gad;
        }
        set
        {
            gad = value;
            if (gad != null)
                gad.gd = this;
        }
    }

    /// <summary>
    /// 加载信息
    /// </summary>
    public GameLoadInfo Gli
    {
        get
        {
            // Falls back to the static Game.gli when no load info has been set on this object.
            if (gli == null)
                return Game.gli;
            return gli;
        }
        set
        {
            gli = value;
        }
    }

    public static GameData GetInstance()
    {
        // The temporary instance hides the current one until SetInstance_ED(null) clears it.
        if (instance_ED != null)
            return instance_ED;
        return instance;
    }

    public static void SetInstance(GameData gd)
    {
        instance = gd;
    }

    /// <summary>
    /// 设置临时使用的游戏数据（为空时恢复当前的游戏数据）
    /// </summary>
    public static void SetInstance_ED(GameData gd)
    {
        instance_ED = gd;
    }

    /// <summary>
    /// 进入下一关（继续使用当前的存档栏）
    /// </summary>
    public static void SetInstance_NextGame(GameData gd)
    {
        // Carries the archive slots and the chosen slot over from the current game, so the next
        // level saves to the same slot.
        if (instance != null && gd != null)
        {
            gd.gameArchiveDataArray = instance.gameArchiveDataArray;
            gd.gameArchiveIndex = instance.gameArchiveIndex;
        }
        SetInstance(gd);
    }

    /// <summary>
    /// 新建空的游戏数据
    /// </summary>
    public static GameData Create()
    {
        GameData gd = new GameData();
        gd.Init();
        return gd;
    }

    /// <summary>
    /// 从游戏文件夹加载游戏数据，并设为当前的游戏数据
    /// </summary>
    public static GameData Create(string fullPath)
    {
        // When the folder cannot be converted, null is returned and the current instance is left
        // unchanged.
        GameData gd = GameEditor.GameFileToGameData(fullPath);
        if (gd != null)
        {
            SetInstance(gd);
        }
        return gd;
    }

    public static GameData Create(string path, string name)
    {
        return Create(path + "/" + name);
    }

    /// <summary>
    /// 补全为空的数据，放置的单位重新开始创建
    /// </summary>
    public void Init()
    {
        // Only missing parts are created, so repeated calls keep existing data. The loop below
        // calls Init again on every placed unit of every level, which LoadData triggers on each
        // call.
        if (gid == null) gid = new GameInfoData();
        if (egid == null) egid = new ExtendedGameInfoData();
        if (od == null) od = new OriginData();
        if (lda == null) lda = new LevelDataArray();
        if (uda == null) uda = new UnitDataArray();
        if (sda == null) sda = new SkillDataArray();
        if (spda == null) spda = new SpriteDataArray();
        if (ida == null) ida = new ItemDataArray();
        if (ada == null) ada = new AnimationDataArray();
        if (auda == null) auda = new AudioDataArray();
        if (gbda == null) gbda = new GameBackgroundDataArray();
        if (tda == null) tda = new TriggerDataArray();
        if (aada == null) aada = new AssociatedAttributesDataArray();

        LevelData[] lds = lda.ldArray;
        for (int i = 0; i < lds.Length; i++)
        {
            if (lds[i].puda == null || lds[i].puda.pudArray == null)
                continue;
            for (int j = 0; j < lds[i].puda.pudArray.Length; j++)
            {
                lds[i].puda.pudArray[j].Init();
            }
        }
    }

    /// <summary>
    /// 没有游戏数据
    /// </summary>
    public bool IsNullData()
    {
        return gid == null;
    }

    /// <summary>
    /// 所有数据数组
    /// </summary>
    public DataArray[] GetAllDataArray()
    {
        return new DataArray[] { spda, ada, auda, sda, uda, ida, gbda, tda, lda };
    }

    /// <summary>
    /// 加载数据（内部数据、游戏文件夹内的图片和音频），结束后运行 E_OnLoadAllDataEnd
    /// </summary>
    /// <param name="reload">已经加载过时重新加载</param>
    public void LoadData(bool reload)
    {
        Init();
        // When data is already loaded and no reload is requested, the completion event still
        // fires, synchronously, without loading anything.
        if (isLoadData && !reload)
        {
            OnLoadAllDataEnd();
            return;
        }
        isLoadData = true;

        DataArray[] daArray = GetAllDataArray();
        //多计一次，所有数组开始加载后再结束
        loadDataCount = daArray.Length + 1;
        for (int i = 0; i < daArray.Length; i++)
        {
            // Handlers are attached before any loading starts, because the base LoadExternalData
            // raises its event synchronously inside LoadData.
            daArray[i].E_OnLoadDataEnd += OnLoadDataEnd;
        }
        for (int i = 0; i < daArray.Length; i++)
        {
            daArray[i].LoadData();
            //内部数据使用游戏修改过的属性
            ObjectData[] ods = daArray[i].GetInternalDataArray<ObjectData>();
            for (int j = 0; j < ods.Length; j++)
            {
                aada.SetObjectAttributes(ods[j]);
            }
        }
        OnLoadDataEnd(null);
    }

    private void OnLoadDataEnd(DataArray da)
    {
        loadDataCount--;
        if (loadDataCount > 0)
            return;

        DataArray[] daArray = GetAllDataArray();
        for (int i = 0; i < daArray.Length; i++)
        {
            // Detaching the handlers keeps a later reload from counting events twice.
            daArray[i].E_OnLoadDataEnd -= OnLoadDataEnd;
        }
        OnLoadAllDataEnd();
    }

    private void OnLoadAllDataEnd()
    {
        if (E_OnLoadAllDataEnd != null)
        {
            E_OnLoadAllDataEnd();
        }
    }

    /// <summary>
    /// 下一关的信息（游戏属性中设置的下一关）
    /// </summary>
    /// <param name="create">重新创建（调用者会修改返回的信息）</param>
    public NextGameInfo GetNextGameInfo(bool create)
    {
        // Returns null when no next level is set or the game has no file path.
        if (string.IsNullOrEmpty(Gatd.nextGame) || gid == null || gid.GetFilePath() == null)
            return null;
        // The result is cached. Passing create rebuilds it from the current attributes and
        // replaces the cached copy.
        if (ngi == null || create)
        {
            ngi = new NextGameInfo();
            ngi.gamePath = gid.GetFilePath() + "/" + Gatd.nextGame;
            ngi.gameID = Gatd.nextGameID;
        }
        return ngi;
    }

    /// <summary>
    /// 服务器上的游戏信息（LoadServerGameInfo 之后）
    /// </summary>
    public ServerGameInfo GetServerGameInfo()
    {
        return sgi;
    }

    /// <summary>
    /// 从服务器加载游戏信息
    /// </summary>
    public void LoadServerGameInfo(Data.D_Void callback)
    {
        // Without a game id, the method returns without sending a request, and the callback is
        // never invoked.
        if (gid == null || gid.id == null)
            return;
        JsonTI jti = new JsonTI();
        jti.type = "[SGI]";
        jti.content = gid.id;
        if (User.GetUserInfo() != null)
        {
            jti.userID = User.GetUserInfo().id;
        }
        ClientControl.Send(jti, (JsonTI r) =>
        {
            // sgi is replaced by whatever the reply holds, null included, before the callback
            // runs.
            sgi = r.sgi;
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 录像（LoadUnitRECInfo 之后）
    /// </summary>
    public UnitRECInfo[] GetUnitRECInfoArray()
    {
        return uris;
    }

    /// <summary>
    /// 从服务器加载录像
    /// </summary>
    /// <param name="uRecArray">录像的用户ID，为空时加载世界纪录的录像</param>
    public void LoadUnitRECInfo(Data.D_Void callback, string[] uRecArray)
    {
        if (gid == null || gid.id == null)
            return;
        JsonTI jti = new JsonTI();
        jti.type = "[GFREC]";
        jti.content = gid.id;
        jti.contents = uRecArray;
        ClientControl.Send(jti, (JsonTI r) =>
        {
            uris = r.uris;
            // A reply that carries a single recording instead of an array is wrapped in a
            // one-element array.
            if (uris == null && r.uri != null)
            {
                uris = new UnitRECInfo[] { r.uri };
            }
            if (callback != null)
                callback();
        });
    }
}
