/*
 * Holds one player's saved state for a game, plus allow and deny lists for object data. Fields
 * marked JsonIgnore are runtime-only and skipped by Newtonsoft.Json. The rest form the saved
 * archive: clearance records keyed by game ID, start and respawn levels and positions, per-unit
 * key/value data kept as JSON strings, resource and item arrays, and custom variables. Several
 * getters write fallbacks back into saved fields, so merely reading InitPoint, SpawnPointLevel or
 * CreateUnitAreaSK can change what is saved next. GameInternalData decides whether an object may
 * be used, and a deny list takes priority over an allow list.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class GameArchiveData
{
    [JsonIgnore]
    public GameData gd;
    public bool isUseCoder;
    public bool autoClear;

    [JsonIgnore]
    public bool isNewArchiveData = false;


    /// <summary>
    /// Two archives match only when both hold game data with a gid and the gid ids are equal; any
    /// missing piece gives false, so two archives without game data never match.
    /// </summary>
    public bool CompareGameData(GameData gd)
    {
        if (gd == null || this.gd == null)
        {
            return false;
        }

        if (gd.gid == null || this.gd.gid == null)
        {
            return false;
        }
        return gd.gid.id == this.gd.gid.id;
    }





    #region Clearance
    public Dictionary<string, ClearanceData> ClearanceDataDic;
    public ClearanceData cd;

    /// <summary>
    /// Returns null instead of throwing when the dictionary was never created, the id is null or no
    /// record exists.
    /// </summary>
    public ClearanceData GetClearanceData(string id)
    {
        if (ClearanceDataDic == null || id == null)
            return null;
        if (ClearanceDataDic.ContainsKey(id))
        {
            return ClearanceDataDic[id];
        }
        return null;
    }

    /// <summary>
    /// Replaces any earlier record with the same gameID, so each game keeps only its latest
    /// clearance. cd must not be null, and its gameID must not be null because Dictionary keys
    /// cannot be null.
    /// </summary>
    public void AddClearanceData(ClearanceData cd)
    {
        Debug.Log("Add: " + cd.gameID);
        string id = cd.gameID;
        if (ClearanceDataDic == null)
        {
            ClearanceDataDic = new Dictionary<string, ClearanceData>();
        }
        if (ClearanceDataDic.ContainsKey(id))
        {
            ClearanceDataDic[id] = cd;
        }
        else
        {
            ClearanceDataDic.Add(id, cd);
        }
    }

    [JsonIgnore]
    public ClearanceData CD
    {
        get
        {
            // When cd is null, each read returns a new ClearanceData that is not stored, so
            // changes made to it are lost unless it is assigned back through the setter.
            if (cd == null)
            {
                Debug.Log("New");
                return new ClearanceData();
            }
            else
            {
                return cd;
            }
        }
        set
        {
            Debug.Log(value);
            cd = value;
        }
    }

    public class ClearanceData
    {
        public string gameID;

        public float fastestTime;

        public UnitRECAction[] rea;
        public float useTime;
        public bool isUpDataToServerEnd;

        public int number;
        public int star;
        public GradeData GetGrade()
        {
            GradeData gd = new GradeData();
            // Stars map to grades from 7 or more (Z, red) down to 0 or below (X); only Z and S set
            // a color, and the rest keep the default white. For example, 6 stars gives S in yellow
            // and 4 gives B in white.
            if (star >= 7)
            {
                gd.grade = "Z";
                gd.color = Color.red ;
            }
            else if (star >= 6)
            {
                gd.grade = "S";
                gd.color = Color.yellow;
            }
            else if (star >= 5)
            {
                gd.grade = "A";
            }
            else if (star >= 4)
            {
                gd.grade = "B";
            }
            else if (star >= 3)
            {
                gd.grade = "C";
            }
            else if (star >= 2)
            {
                gd.grade = "D";
            }
            else if (star >= 1)
            {
                gd.grade = "E";
            }
            else
            {
                gd.grade = "X";
            }
            return gd;
        }
        /// <summary>
        /// Fixed at 6, while GetGrade still gives Z for 7 or more stars.
        /// </summary>
        public int GetStarMax()
        {
            return 6;
        }
        /// <summary>
        /// 游戏内部使用的GameResource
        /// </summary>
        public GameResourceData[] grds;
        /// <summary>
        /// A linear search that returns the first entry whose name matches, or null when none
        /// matches or grds was never set.
        /// </summary>
        public GameResourceData GetGameResourceData(string name)
        {
            if (grds == null)
            {
                return null;
            }
            for (int i = 0; i < grds.Length;i++)
            {
                if(grds[i].name == name)
                {
                    return grds[i];
                }
            }
            return null;
        }

        public class GradeData
        {
            public string grade;
            public Color color = Color.white;
        }
    }

    #endregion

    #region Level
    /// <summary>
    /// 初始关卡名称
    /// </summary>
    public string initLevelID;

    /// <summary>
    /// 初始重生点
    /// </summary>
    public VectorData initPoint;

    [JsonIgnore]
    public Level InitLevel
    {
        get
        {
            Level l = null;

            // Falls back to LevelManager.GetInitLevel when no ID is stored or the stored ID finds
            // no level; this fallback is not written back to initLevelID.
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
            // value must not be null; only its ld.id is kept, and the getter looks the level up
            // again on each read.
            initLevelID = value.ld.id;
        }
    }

    [JsonIgnore]
    public Vector2 InitPoint
    {
        get
        {
            // Fills initPoint from spawnPoint, or failing that from the game data's origin, and
            // keeps it, so after one read the fallback is saved as the start point. gd must be set
            // when both points are null, or reading gd.od.originPos throws.
            if(initPoint == null )
            {
                initPoint = spawnPoint;
                if (initPoint == null)
                {
                    initPoint = gd.od.originPos;
                }
            }
            if (initPoint != null)
            {
                return initPoint.ToVector2();
            }
            // Reached only when every source is null; returns (0, 0).
            return new Vector2();
        }
        set
        {
            initPoint = VectorData.Create(value);
            // Records the current create-unit area on Game.CacheGameArchiveData, not on this
            // instance; that setter keeps the area only if its unit lies in that archive's
            // InitLevel and contains its InitPoint.
            if(SK_CreateUnitArea.CurrentCreateUnitArea != null)
            {
                Game.CacheGameArchiveData.CreateUnitAreaSK = SK_CreateUnitArea.CurrentCreateUnitArea;
            }
        }
    }

    /// <summary>
    /// 重生点关卡名称
    /// </summary>
    public string spawnPointLevelID;

    /// <summary>
    /// 重生点
    /// </summary>
    public VectorData spawnPoint;

    [JsonIgnore]
    public Level SpawnPointLevel
    {
        get
        {
            // Copies initLevelID into the respawn level ID on read, so from then on the two are
            // stored separately and a later change to initLevelID does not follow.
            if (spawnPointLevelID == null)
            {
                spawnPointLevelID = initLevelID;
            }
            Level l = null;
            if (spawnPointLevelID != null)
            {
                l = LevelManager.GetLevel(spawnPointLevelID);
            }
            if (!l)
            {
                l = LevelManager.GetInitLevel();
            }
            return l;
        }
        set
        {
            spawnPointLevelID = value.ld.id;
        }
    }

    [JsonIgnore]
    public Vector2 SpawnPoint
    {
        get
        {
            // Without a respawn point of its own, this returns InitPoint, which may fill initPoint
            // as a side effect.
            if (spawnPoint != null)
            {
                return spawnPoint.ToVector2();
            }
            return InitPoint;
        }
        set
        {
            spawnPoint = VectorData.Create(value);
        }
    }
    #endregion

    #region 游戏内容数据
    /// <summary>
    /// 单位存档数据
    /// </summary>
    public Dictionary<string, UnitArchiveData> unitArchiveDataDic = new Dictionary<string, UnitArchiveData>();

    public UnitArchiveData GetUnitArchiveData(string id, bool autoCreate = false)
    {
        // With autoCreate an empty entry is added and returned, so later Add calls on it are kept
        // in the archive; without it a missing id gives null. id must not be null.
        if (!unitArchiveDataDic.ContainsKey(id))
        {
            if (autoCreate)
            {
                UnitArchiveData uad = new UnitArchiveData();
                unitArchiveDataDic.Add(id, uad);
                return uad;
            }
            return null;
        }
        return unitArchiveDataDic[id];
    }

    /// <summary>
    /// 游戏资源存档数据
    /// </summary>
    public Dictionary<string, GameResourcesArchiveData> gameResourcesArchiveDataDic = new Dictionary<string, GameResourcesArchiveData>();

    public GameResourceData GetGameResourcesArchiveData(string id, bool autoCreate = false)
    {
        // Looks the id up by name in the grds array; gameResourcesArchiveDataDic is not consulted.
        if (grds != null)
        {
            for (int i = 0; i < grds.Length; i++)
            {
                if (grds[i].name == id)
                {
                    return grds[i];
                }
            }
        }
        if (autoCreate)
        {
            GameResourceData gad = new GameResourceData();
            gad.name = id;
            // Grows grds by one and puts the new entry last: a null array becomes length 1, and a
            // length-3 array becomes length 4 with the entry at index 3. Each append copies the
            // whole array.
            System.Array.Resize(ref grds, grds == null ? 1 : grds.Length + 1);
            grds[grds.Length - 1] = gad;
            return gad;

        }
        return null;
    }

    /// <summary>
    /// 资源数据（新的）
    /// </summary>
    public GameResourceData[] grds;
    /// <summary>
    /// 资源数据，在游戏中使用列表读写
    /// </summary>
    [JsonIgnore]
    public List<GameResourceData> grdList;

    /// <summary>
    /// 物品列表
    /// </summary>
    public ItemData[] ids;

    /// <summary>
    /// 区域建造单位的范围技能
    /// </summary>
    public string createUnitAreaID;

    [JsonIgnore]
    private SK_CreateUnitArea createUnitAreaSK;
    [JsonIgnore]
    public SK_CreateUnitArea CreateUnitAreaSK
    {
        get
        {
            if (createUnitAreaSK != null)
            {
                return createUnitAreaSK;
            }
            // Rebuilds the cached skill from createUnitAreaID only if the unit still exists, lies
            // in InitLevel, contains InitPoint and has an SK_CreateUnitArea skill.
            if (createUnitAreaSK == null && createUnitAreaID != null)
            {
                Unit unit = UnitManager.GetInstance().GetUnit(createUnitAreaID);
                if (unit && unit.Level == InitLevel && unit.ContainsVector(InitPoint))
                {
                    SK_CreateUnitArea s = (SK_CreateUnitArea)unit.GetSkill(typeof(SK_CreateUnitArea));
                    if (s != null)
                    {
                        createUnitAreaSK = s;
                        return s;
                    }
                }
            }
            // Any failed lookup goes through the setter with null, which also clears
            // createUnitAreaID, so a stale ID is dropped for good rather than retried.
            CreateUnitAreaSK = null;
            return null;
        }
        set
        {
            if (value == null)
            {
                createUnitAreaSK = null;
                createUnitAreaID = null;
                return;
            }

            Unit unit = value.unit;
            // A skill whose unit lies elsewhere is ignored without error, and the previous skill
            // and ID stay as they were.
            if (unit && unit.Level == InitLevel && unit.ContainsVector(InitPoint))
            {
                createUnitAreaSK = value;
                createUnitAreaID = value.unit.ID;
            }
        }
    }

    /// <summary>
    /// 游戏时间
    /// </summary>
    public float time;


    /// <summary>
    /// Per-unit saved state; every value is kept as a JSON string under its key, so one dictionary
    /// holds values of mixed types.
    /// </summary>
    public class UnitArchiveData
    {
        /// <summary>
        /// 是否被删除
        /// </summary>
        public bool isDelete = false;

        /// <summary>
        /// 存储这个单位存档数据的容器
        /// </summary>
        public Dictionary<string, string> dic = new Dictionary<string, string>();

        public void Add(string key, object obj)
        {
            // Serializes obj at once and replaces any earlier value for the key; later changes to
            // obj are not saved unless Add is called again.
            string str = XJson.ToJson(obj, false);
            if (dic.ContainsKey(key))
            {
                dic[key] = str;
            }
            else
            {
                dic.Add(key, str);
            }
        }

        public T Get<T>(string key)
        {
            // Rebuilds the value from its stored string; a missing key gives default(T), e.g. 0
            // for int or null for a class. Editing the result does not change the stored string.
            if (dic.ContainsKey(key))
            {
                return XJson.ToObject<T>(dic[key]);
            }
            return default(T);
        }
        public bool Contains(string key)
        {
            return dic.ContainsKey(key);
        }
    }

    public class GameResourcesArchiveData
    {
        public float number;
    }

    #endregion

    #region 自定义关卡相关
    public Dictionary<string, object> varDic = new Dictionary<string, object>();
    /// <summary>
    /// Adds or replaces a custom variable; unlike UnitArchiveData, the value is stored as the
    /// object itself, not as a string.
    /// </summary>
    public void AddVar(string key, object value)
    {
        if (varDic.ContainsKey(key))
        {
            varDic[key] = value;
        }
        else
        {
            varDic.Add(key, value);
        }
    }
    public object GetVar(string key)
    {
        // A missing key returns null, which cannot be told apart from a stored null.
        if (varDic.ContainsKey(key))
        {
            return varDic[key];
        }
        return null;
    }
    #endregion

    #region 关卡通关相关
    /// <summary>
    /// UnitREC信息
    /// </summary>
    public UnitRECInfo uri;

    /// <summary>
    /// 自定义关卡地图的通关信息
    /// </summary>
    public CustomPassingArchiveData cpad;
    #endregion
}

/// <summary>
/// 游戏本地信息
/// </summary>
public class GameInternalData
{
    /// <summary>
    /// 玩家，是否可以编辑
    /// </summary>
    public bool canEdit;
    public string[] availableData;
    public string[] unavailableData;
    public bool DataIsAvailable( ObjectData od)
    {
        // A null od is never available. When unavailableData is set it acts as a deny list and
        // availableData is ignored: with unavailable {"a"} and available {"b"}, an od with id "c"
        // gives true. Only when unavailableData is null does availableData act as an allow list,
        // and with neither set every od is available.
        if(od == null)
        {
            return false;
        }
        if(unavailableData != null)
        {
            for (int i = 0; i < unavailableData.Length; i++)
            {
                if (unavailableData[i] == od.id)
                {
                    return false;
                }
            }
        }
        else if(availableData != null)
        {
            for (int i = 0; i < availableData.Length; i++)
            {
                if (availableData[i] == od.id)
                {
                    return true;
                }
            }
            return false;

        }
        return true;
    }

}

/// <summary>
/// 游戏本地内容
/// </summary>
public class GameInternalDataManager
{
    Dictionary<string, GameInternalData> dic;

    public GameInternalDataManager()
    {
        // Entry L1 has only an allow list holding wall_1, so its DataIsAvailable returns true only
        // for objects whose id is wall_1.
        dic = new Dictionary<string, GameInternalData>()
        {
            {"L1",new GameInternalData(){availableData = new string[]{"wall_1"}} },
        };
    }

}
