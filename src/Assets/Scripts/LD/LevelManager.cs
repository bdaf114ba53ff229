/*
 * Two singleton MonoBehaviours. LevelManager keeps the list of Level objects, creates, deletes and
 * selects them, and sizes four boundary walls around the selected level. MusicManager adds
 * AudioSource components to its own GameObject, tracks them in music and sound lists, applies
 * volumes, and keeps a stack of background music. Selecting a level goes through SelectLevel: it
 * activates the chosen level and deactivates the rest, has GameBackground and
 * MusicManager.AddBGMusic_Level follow CurrentLevel, repositions the walls, and defers the
 * E_SelectLevel event through Invoke. Both GetInstance methods create their object on first use,
 * and MusicManager then restores saved volumes and survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

/// <summary>
/// 
/// 关卡管理器.
/// 
/// 负责创建关卡、关卡的销毁、选择关卡
/// 
/// 也可通过该脚本虚拟生成关卡
/// </summary>
public class LevelManager : MonoBehaviour
{
    GameObject gameBackground;
	/// <summary>
	/// Assigned only inside GetInstance, which builds a new GameObject while this is null.
	/// </summary>
	static LevelManager instance;
	
	
    /// <summary>
    /// Serialized so it shows in the Inspector; at run time it is assigned only by SelectLevel.
    /// </summary>
    [SerializeField]
	Level currentLevel;
    /// <summary>
    /// Kept in a field because SendSelectLevelEvent is started by Invoke, which passes no
    /// arguments, so this is how it learns which level was selected.
    /// </summary>
    Level currentSelectLevel;
	/// <summary>
	/// 游戏结束区域.
	/// 左右上下一共四个区域
	/// </summary>
    Transform[] wall = new Transform[4];

	
	/// <summary>
	/// Reading this goes through GetInstance, so the first read can create the manager and, through
	/// Awake, its four walls.
	/// </summary>
	public static Transform[] Wall{
		get{
			return GetInstance().wall;
		}
	}
	/// <summary>
	/// 初始化
	/// </summary>
	private void Awake(){
		#region 初始化四面墙壁
		// Index order is a contract with SetWall: 0 is the right wall, 1 the left, 2 the top, 3
		// the bottom. Each SK_Wall dir below points outward on that same side.
		for(int i=0;i<4;i++){
            GameObject obj = OBJ.Create("Editor/Wall", transform);
            obj.layer = LayerMask.NameToLayer("PlaceUnitSprite");

            wall[i] = obj.transform;
			// Appends the index so the four walls have distinct names, for example a trailing 0
			// through 3.
			wall[i].name += i;
            // The wall skill is attached only in the game scene, and only when the created wall
            // carries a Unit component.
            if (Scene.IsGameScene)
            {
                Unit unit = wall[i].GetComponent<Unit>();
                if (unit)
                {
                    SK_Wall sk = (SK_Wall)unit.AddSkill(typeof(SK_Wall));
                    if (i == 0)
                    {
                        sk.dir = new Vector2(1, 0);
                    }
                    else if (i == 1)
                    {
                        sk.dir = new Vector2(-1, 0);
                    }
                    else if (i == 2)
                    {
                        sk.dir = new Vector2(0, 1);
                    }
                    else if (i == 3)
                    {
                        sk.dir = new Vector2(0, -1);
                    }
                }
            }
        }
		#endregion
	}
	/// <summary>
	/// 当前关卡
	/// </summary>
	public static Level CurrentLevel{
		get{
			return GetInstance().currentLevel;
		}
	}
	/// <summary>
	/// 关卡列表
	/// </summary>
	public List<Level> levelList = new List<Level>();
    /// <summary>
    /// 获取 关卡管理器
    /// </summary>
    /// <returns></returns>
    public static LevelManager GetInstance(){
		// AddComponent runs Awake at once, so the walls exist before this returns. instance is
		// assigned only after that, so Awake must not call GetInstance.
		if(instance==null){
            instance = new GameObject("LevelManager").AddComponent<LevelManager>();
		}
		return instance;
	}
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="ld"></param>
    /// <returns></returns>
    public static bool Delete(LevelData ld)
    {
        // GetLevel returns null when no level holds this LevelData, and the overload below turns
        // null into false.
        return Delete(GetLevel(ld));
    }
    /// <summary>
    /// 删除关卡
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool Delete(Level level)
    {
        if(level == null)
        {
            return false;
        }
        // Refuses to remove the last remaining level, so the list always keeps at least one once
        // it has any.
        if (GetInstance().levelList.Count <= 1)
        {
            return false;
        }
        // Matches by reference and removes only the first match. It deletes the level, drops it
        // from the list, and then refreshes LevelDataArray so the stored data follows the list.
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (GetInstance().levelList[i] == level)
            {
                level.Delete();
                GetInstance().levelList.RemoveAt(i);
                LevelDataArray.Set();
                return true;
            }
        }
        return false;
    }
	/// <summary>
	/// 删除全部
	/// </summary>
	public static void Delete(){
		// Null entries, including destroyed Unity objects, are skipped. Unlike the single delete,
		// this ignores the one-level minimum and does not call LevelDataArray.Set.
		for(int i=0;i<GetInstance().levelList.Count;i++){
			if(GetInstance().levelList[i]){
				GetInstance().levelList[i].Delete();
			}
		}
		GetInstance().levelList.Clear();
	}
    /// <summary>
    /// 设置游戏音乐
    /// </summary>
    private static void SetGameMusic()
    {
        // Reads CurrentLevel, so it only makes sense after SelectLevel has assigned currentLevel.
        MusicManager.AddBGMusic_Level(CurrentLevel);
    }
    /// <summary>
    /// 设置游戏背景
    /// </summary>
    private static void SetGameBackground()
    {
        GameBackground.GetInstance().Set_Level(CurrentLevel);
    }
    /// <summary>
    /// 设置墙壁
    /// </summary>
    /// <param name="rect"></param>
    public static void SetWall(Rect rect)
    {
        // Takes the larger of the far x edge and the far y edge and adds 100, and uses that as
        // both scale axes. This keeps each wall long enough to cover the whole side. Example: x=0,
        // y=0, width=200, height=100 gives max 200, then 300.
        float max = rect.x + rect.width > rect.y + rect.height ? rect.x + rect.width : rect.y + rect.height;
        max = max + 100;
        LevelManager levelManager = GetInstance();
        
        for (int i = 0; i < 4; i++)
        {
            levelManager.wall[i].localScale =  new Vector3(max, max, levelManager.wall[i].localScale.z);
            // Half of the scaled collider extent, so each wall can be pushed out until its inner
            // face touches the rect edge.
            float scaleX = levelManager.wall[i].localScale.x * levelManager.wall[i].GetComponent<BoxCollider2D>().size.x * 0.5f;
            float scaleY = levelManager.wall[i].localScale.y * levelManager.wall[i].GetComponent<BoxCollider2D>().size.y * 0.5f;
            // rect.position is treated as the center. Example: a scale of 300 with a collider size
            // of 1 gives a half extent of 150. For the 200x100 rect at the origin, wall 0 lands at
            // x=250, wall 1 at x=-250, wall 2 at y=200 and wall 3 at y=-200.
            if (i == 0)
            {
                scaleY = 0;
                scaleX = scaleX + rect.position.x;
                scaleX += (rect.width) * 0.5f;
            }
            else if (i == 1)
            {
                scaleX = -scaleX;
                scaleY = 0;
                scaleX = scaleX + rect.position.x;
                scaleX -= (rect.width) * 0.5f;
            }
            else if (i == 2)
            {
                scaleX = 0;
                scaleY = scaleY + rect.position.y;
                scaleY += (rect.height) * 0.5f;
            }
            else if (i == 3)
            {
                scaleX = 0;
                scaleY = -scaleY;
                scaleY = scaleY + rect.position.y;
                scaleY -= (rect.height) * 0.5f;
            }
            // Keeps the wall's existing z so only its placement in the 2D plane changes.
            levelManager.wall[i].transform.position = new Vector3(scaleX, scaleY, levelManager.wall[i].transform.position.z);
        }
    }
    /// <summary>
    /// Builds the rect from the current level, whose GetCenter becomes rect.position, and that
    /// matches how SetWall(Rect) reads position as a center. currentLevel must be set first.
    /// </summary>
    private static void SetWall()
    {
        LevelManager levelManager = GetInstance();
        SetWall(new Rect()
        {
            center = new Vector2(0.5f, 0.5f),
            position = levelManager.currentLevel.GetCenter(),
            size = levelManager.currentLevel.GetSize()
        });
    }
    /// <summary>
    /// With a zero direction, BoxCastAll acts as an overlap test at each wall's position. A
    /// PlaceUnit found through several colliders, or by two walls, appears once per hit.
    /// </summary>
    public PlaceUnit[] WallCollisionDetection()
    {
        List<PlaceUnit> list = new List<PlaceUnit>();
        for (int i = 0; i < wall.Length; i++)
        {
            RaycastHit2D[] rhA = Physics2D.BoxCastAll(wall[i].transform.position, wall[i].localScale*1.28f - new Vector3(0.05f,0.05f), 0, Vector2.zero);
            for(int j = 0; j < rhA.Length; j++)
            {
                // Colliders may sit on child objects, so the PlaceUnit is looked up on the
                // collider's parents as well.
                PlaceUnit pu = rhA[j].collider.GetComponentInParent<PlaceUnit>();
                if (pu)
                {
                    list.Add(pu);
                }
            }
        }
        PlaceUnit[] arr = list.ToArray();
        list.Clear(); list = null;
        return arr;
    }
    /// <summary>
    /// Clamps the index into range. With 3 levels, 5 becomes 2 and -1 becomes 0. With no levels the
    /// index ends at -1, nothing is selected, and the current level is returned unchanged.
    /// </summary>
    public static Level SelectLevel_Index(int index)
    {
        if (index >= GetInstance().levelList.Count)
        {
            index = GetInstance().levelList.Count - 1;
        }else if (index < 0)
        {
            index = 0;
        }
        if (GetInstance().levelList.Count > 0)
        {
            SelectLevel(GetInstance().levelList[index]);
        }
        return GetInstance().currentLevel;
    }
    [FunctionInfo(Name = "选择关卡", Text = "选择关卡·")]
    public static Level SelectLevel(Level level)
    {
        // Null means reselect the current level. That reruns background, music, walls and the
        // select event, but not the enter and exit events, because the level does not change.
        if(level == null)
        {
            level = CurrentLevel;
        }

        //触发退出关卡事件
        Level fornerLevel = CurrentLevel;
        Debug.Log("选择关卡");
        // Every listed level other than the match is deactivated. A level that is not in levelList
        // leaves currentLevel unchanged, yet still deactivates all listed levels.
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if(level == GetInstance().levelList[i])
            {
                // Assigned before the background, music and wall calls because each of them reads
                // CurrentLevel.
                GetInstance().currentLevel = GetInstance().levelList[i];
                SetGameBackground();
                //游戏背景音乐
                if (Scene.IsGameScene)
                {
                    SetGameMusic();
                }
                SetWall();
                GetInstance().levelList[i].SetActive(true);
                GetInstance().currentSelectLevel = GetInstance().levelList[i];
                // A zero-delay Invoke runs SendSelectLevelEvent later rather than inside this
                // call. E_SelectLevel listeners therefore see the state after the enter and exit
                // events. The method name string must match.
                GetInstance().Invoke("SendSelectLevelEvent", 0);
                // Skips the deactivation below for the chosen level.
                continue;
            }
            GetInstance().levelList[i].SetActive(false);
        }

        //触发进入关卡事件
        if(fornerLevel != CurrentLevel)
        {
            // Exit fires on the old level before enter fires on the new one.
            if(fornerLevel != null)
                fornerLevel.SendExitLevelEvent();
            if(CurrentLevel != null)
            CurrentLevel.SendEnterLevelEvent();
        }
        return CurrentLevel;
    }
    /// <summary>
    /// Runs deferred from SelectLevel. It logs, raises E_SelectLevel if anyone subscribed, and then
    /// sets up the player messages.
    /// </summary>
    private void SendSelectLevelEvent()
    {
        if (currentSelectLevel != null)
        {
            Debug.Log("选择关卡:" + currentSelectLevel.ld.name);
            if (EventManager.E_SelectLevel != null)
            {
                EventManager.E_SelectLevel(currentSelectLevel);
            }
            SetPlayerMessage();

        }
    }
    /// <summary>
    /// 如果是战斗场景，则调用创建排行榜。
    /// </summary>
    public static void SetPlayerMessage()
    {
        // Works only in the game scene. PlayerMessage.GetInstance is called even when openPM is
        // false. createPMEnd on the level makes LoadPlayerMessage, with the argument 50, run at
        // most once per level.
        if(CurrentLevel != null)
        {
            if (Scene.IsGameScene)
            {
                PlayerMessage.GetInstance();//初始化排行榜
                if (PlayerMessage.openPM)
                {
                    if (!CurrentLevel.createPMEnd)
                    {
                        PlayerMessage.LoadPlayerMessage(GameData.GetInstance().egid.id,50);
                        CurrentLevel.createPMEnd = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the first level whose ld has isInit set, or null if none does.
    /// </summary>
    public static Level GetInitLevel()
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if(GetInstance().levelList[i].ld.isInit)
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Compares ld by reference, not by content.
    /// </summary>
    public static Level GetLevel(LevelData ld)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (ld == GetInstance().levelList[i].ld)
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }
    public static Level GetLevel(string id)
    {
        // A null id returns null before any Equals call is made on it.
        if (id == null)
        {
            return null;
        }

        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (id.Equals(GetInstance().levelList[i].ld.id))
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Compares against ld.name, whereas SelectLevel_Name compares the Level's own name set through
    /// SetName.
    /// </summary>
    public static Level GetLevel_Name(string name)
    {

        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            if (name.Equals(GetInstance().levelList[i].ld.name))
            {
                return GetInstance().levelList[i];
            }
        }
        return null;
    }
    [FunctionInfo(Name = "选择关卡(名字)", Text = "选择关卡·")]
    public static Level SelectLevel_Name(string levelName)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            // Matches the Level's name, which SetLevelName keeps unique for levels made by the
            // string CreateLevel. If nothing matches, the current level is returned and nothing is
            // reselected.
            if (levelName.Equals(GetInstance().levelList[i].name))
            {
                return SelectLevel(GetInstance().levelList[i]);
            }
        }
        return CurrentLevel;
    }
    public static Level SelectLevel_LevelData(LevelData ld)
    {
        for (int i = 0; i < GetInstance().levelList.Count; i++)
        {
            // Matches ld by reference. If nothing matches, the current level is returned without
            // reselecting.
            if(GetInstance().levelList[i].ld == ld)
            {
                return SelectLevel(GetInstance().levelList[i]);
            }
        }
        return CurrentLevel;
    }
    /// <summary>
    /// Appends _2, _3 and so on until the name is unused. Example: with "A" and "A_2" present, "A"
    /// becomes "A_2", then "A_3", which is free. The scan restarts through i = -1 because a new
    /// candidate may equal an entry already passed.
    /// </summary>
    public string SetLevelName(Level level,string name)
    {
        int num = 2;
        string levelName = name;
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i].name.Equals(levelName))
            {
                levelName = name + "_" + num;
                num++;
                i = -1;//重新确认
            }
        }
        Debug.Log(levelName+"____");
        level.SetName(levelName);
        return levelName;
    }
    public static Level CreateLevel(LevelData ld)
    {
        Debug.Log("创建了关卡 - " + ld.name);
        // The new level starts inactive and unselected. Its name is not made unique, and
        // LevelDataArray is not refreshed.
        Level level = new GameObject(ld.name).AddComponent<Level>();
        level.transform.SetParent(GetInstance().transform);
        level.ld = ld;
        GetInstance().levelList.Add(level);
        level.SetActive(false);
        return level;
    }
    /// <summary>
    /// 使用旧的创建关卡方案
    /// </summary>
    /// <param name="levelName"></param>
    /// <returns></returns>
    public static Level CreateLevel(string levelName,LevelData ld = null)
    {
        // Logs an error but still goes on and creates the level.
        Debug.LogError("使用了旧的创建关卡");
        Level level = new GameObject(levelName).AddComponent<Level>();
        level.transform.SetParent(GetInstance().transform);
        if(ld != null)
        {
            level.ld = ld;
        }
        else
        {
           // Without supplied data, a fresh LevelData is made whose id comes from Tool.GetID.
           level.ld = new LevelData() { id = Tool.GetID() };
        }
        // Runs before the level joins levelList, so the name check never collides with the new
        // level itself.
        GetInstance().SetLevelName(level, levelName);
        GetInstance().levelList.Add(level);
        // The very first level is selected automatically when nothing is current. Any other new
        // level stays hidden.
        if(CurrentLevel == null && GetInstance().levelList.Count == 1)
        {
            LevelManager.SelectLevel(GetInstance().levelList[0]);
        }
        else
        {
           level.SetActive(false);
        }
		// Refreshes the stored level data after the list changed, as the single Delete does.
		LevelDataArray.Set();
        
        Debug.Log("LevelCount" + GetInstance().levelList.Count);
        return level;
    }
    public static Level[] GetAllLevel()
    {
        // Returns a copy, so changing the array does not change levelList.
        return GetInstance().levelList.ToArray();
    }
}
/// <summary>
/// Every AudioSource it creates is a component on this manager's GameObject. musicList and
/// soundList decide which volume applies and how Delete removes a source. exList holds outside
/// sources that follow only the music volume. bgMusicList is a stack whose last entry is the
/// background track playing.
/// </summary>
[FunctionClassInfo(Name = "声音")]
public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnDestroy and never cleared in this class. From then on GetInstance returns null.
    /// </summary>
    public static bool isDestroy;
    static MusicManager instance = null;
    /// <summary>
    /// Updated only by a successful Create. AddBGMusic reads it right after Create to get the
    /// source just made.
    /// </summary>
    static AudioSource lastCreatedAudioSource;
    public List<AudioSource> musicList = new List<AudioSource>();
    public List<AudioSource> soundList = new List<AudioSource>();
    /// <summary>
    /// Sources added through AddAudioSource. SetMusicVolume updates them and drops the destroyed
    /// ones.
    /// </summary>
    public List<AudioSource> exList = new List<AudioSource>();
    public List<AudioClip> audioClipList = new List<AudioClip>();
    public List<AudioClip> musicAudioClipList = new List<AudioClip>();
    public List<AudioClip> soundAudioClipList = new List<AudioClip>();
    /// <summary>
    /// Volumes default to 1 and are copied onto each source when Create makes it.
    /// </summary>
    float musicVolume = 1;
    float soundVolume = 1;

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
    }
    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
    }
    private void OnDestroy()
    {
        isDestroy = true;
    }
    private void Start()
    {
        // Subscribed in Start and removed in OnDisable, pairing the scene-load hook with this
        // component.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadScene;
    }
    private void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadScene;
    }
    /// <summary>
    /// Stack of background sources, each also held in musicList. The last entry is the current one.
    /// </summary>
    List<AudioSource> bgMusicList = new List<AudioSource>();
    private void OnLoadScene(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode lsm)
    {
        // Pruning runs only when the scene named "Load" loads. Since the manager survives loads
        // through DontDestroyOnLoad, this is where leftover sources are dropped.
        if (scene.name != "Load")
        {
            return;
        }
        // With more than 10 music sources everything is cleared, background music included.
        // Otherwise only non-background music and all sounds are deleted.
        if(musicList.Count> 10)
        {
            Clear();
            return;
        }
        for (int i = 0; i < musicList.Count; i++)
        {
            if (!bgMusicList.Contains(musicList[i]))
            {
                // Delete removed the entry, so the next element has moved into slot i. Stepping
                // back keeps it from being skipped. The same holds for the sound loop.
                if (Delete(musicList[i], true))
                {
                    i--;
                }
            }
        }
        for (int i = 0; i < soundList.Count; i++)
        {
            if (Delete(soundList[i]))
            {
                i--;
            }
        }
    }
    /// <summary>
    /// 清空
    /// </summary>
    public void Clear()
    {
        // Destroys every music and sound component and empties all four lists. exList sources are
        // forgotten but not destroyed.
        for (int i = 0; i < musicList.Count; i++)
        {
            Destroy(musicList[i]);
        }
        for (int i = 0; i < soundList.Count; i++)
        {
            Destroy(soundList[i]);
        }
        exList.Clear();
        bgMusicList.Clear();
        musicList.Clear();
        soundList.Clear();
    }
    /// <summary>
    /// 获取声音管理器
    /// </summary>
    /// <returns>声音管理器</returns>
    public static MusicManager GetInstance()
    {
        if (isDestroy)
        {
            return null;
        }
        if (instance == null)
        {
            // instance is set before the volume setters run, because they call GetInstance again
            // and would otherwise create a second manager. The PlayerPrefs keys hold the saved
            // music and sound volumes.
            instance = OBJ.Create("Tool/MusicManager").GetComponent<MusicManager>();
            if (PlayerPrefs.HasKey("[音乐大小]"))
            {
                SetMusicVolume(PlayerPrefs.GetFloat("[音乐大小]"));
            }
            if (PlayerPrefs.HasKey("[音效大小]"))
            {
                SetSoundVolume(PlayerPrefs.GetFloat("[音效大小]"));
            }
            // Keeps the manager and its sources across scene loads.
            DontDestroyOnLoad(instance);
        }
        return instance;
    }
    public static AudioClip[] GetMusicAudioClip()
    {
        return GetInstance().musicAudioClipList.ToArray();
    }
    public static AudioClip[] GetSoundAudioClip()
    {
        return GetInstance().soundAudioClipList.ToArray();
    }

    /// <summary>
    /// Looks the clip up by id in GameData's auda.
    /// </summary>
    public static AudioClip Get(string id)
    {
        return GameData.GetInstance().auda.GetAudioClip(id);
    }
    /// <summary>
    /// 设置音乐音量
    /// </summary>
    public static void SetMusicVolume(float value)
    {
        // Sets every music source to the raw volume, overriding any scaling done by SetPlayVolume.
        // The value is only applied here, not saved to PlayerPrefs.
        GetInstance().musicVolume = value;
        for (int i = 0; i < GetInstance().musicList.Count; i++)
        {
            GetInstance().musicList[i].volume = value;
        }
        for (int i = 0; i < GetInstance().exList.Count; i++)
        {
            if (GetInstance().exList[i] != null)
            {
                GetInstance().exList[i].volume = value;
            }
            else
            {
                // Destroyed outside sources compare equal to null. They are dropped here, and i
                // steps back so the element that shifts into slot i is still visited.
                GetInstance().exList.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// 设置声音音量
    /// </summary>
    public static void SetSoundVolume(float value)
    {
        // Same as the music setter but for soundList. exList is left untouched.
        GetInstance().soundVolume = value;
        for (int i = 0; i < GetInstance().soundList.Count; i++)
        {
            GetInstance().soundList[i].volume = value;
        }
    }
    /// <summary>
    /// 获取最后一次创建的声音组件
    /// </summary>
    /// <returns>AudioSource</returns>
    [FunctionInfo(Name = "最后创建的声音", Type = "R")]
    public static AudioSource LastCreatedAudioSource()
    {
        return lastCreatedAudioSource;
    }
    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="ac"></param>
    /// <param name="loop"></param>
    [FunctionInfo(Name = "播放音乐", Text = "播放·音乐，是否循环·")]
    public static void CreateMusic(AudioClip ac, bool loop = true)
    {
        // Music differs from sound only in the list it joins, and so its volume, and in looping by
        // default.
        Create(ac, true, loop);
    }
    /// <summary>
    /// 播放声音
    /// </summary>
    [FunctionInfo(Name = "播放音效", Text = "播放·音效，是否循环·")]
    public static void CreateSound(AudioClip ac, bool loop = false)
    {
        Create(ac, false, loop);
    }
    /// <summary>
    /// 获取某首背景音乐声音组件
    /// </summary>
    /// <param name="ac">音轨</param>
    /// <returns>AudioSource</returns>
    public static AudioSource GetBGMusic(AudioClip ac)
    {
        // Returns the first background source with this clip, or null.
        AudioSource audioSource = null;
        for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
        {
            if (GetInstance().bgMusicList[i].clip == ac)
            {
                audioSource = GetInstance().bgMusicList[i];
                break;
            }
        }
        return audioSource;
    }
    public static bool IsPlayBGMusic()
    {
        return GetInstance().bgMusicList.Count >= 1;
    }
    /// <summary>
    /// Raised after every AddBGMusic call, whether it created a new source or reused one.
    /// </summary>
    public static event Data.D_Void E_OnAddBGMusic;
    /// <summary>
    /// 添加背景音乐
    /// </summary>
    /// <param name="ac">音轨</param>
	[FunctionInfo(Name = "添加背景音乐", Text = "添加背景音乐·，是否循环·")]
    public static void AddBGMusic(AudioClip ac,bool loop = true)
    {
        // Pauses every background source. A source that already has this clip is reused, and with
        // duplicates the last match wins. It is then moved to the top of the stack. Otherwise a
        // new looping-by-default music source is created and pushed. Only the top plays.
        AudioSource audioSource = null;
        for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
        {
            GetInstance().bgMusicList[i].Pause();
            if (GetInstance().bgMusicList[i].clip == ac)
            {
                audioSource = GetInstance().bgMusicList[i];
            }
        }
        if(audioSource == null)
        {
            Create(ac, true, loop);
            audioSource = LastCreatedAudioSource();
            GetInstance().bgMusicList.Add(audioSource);
        }
        else
        {
            GetInstance().bgMusicList.Remove(audioSource);
            GetInstance().bgMusicList.Add(audioSource);
        }
        audioSource.Play();
        if (E_OnAddBGMusic != null)
        {
            E_OnAddBGMusic();
        }
    }
    /// <summary>
    /// 添加背景音乐(使用关卡)
    /// </summary>
    /// <param name="level">关卡</param>
    /// <param name="loop">是否循环</param>
    [FunctionInfo(Name = "添加背景音乐(使用关卡)", Text = "通过关卡·添加背景音乐，是否循环·")]
    public static void AddBGMusic_Level(Level level, bool loop = true)
    {
        // If the level's adID has no clip, falls back to the default BGM from Gatd. If neither
        // resolves, nothing changes.
        if (level == null || level.ld == null)
        {
            return;
        }
        AudioClip ac = GameData.GetInstance().auda.GetAudioClip(level.ld.adID);
        if (ac == null)
        {
            ac = GameData.GetInstance().auda.GetAudioClip(GameData.GetInstance().Gatd.defBGM);
        }
        if (ac != null)
        {
            AddBGMusic(ac, loop);
        }
    }
    /// <summary>
    /// 删除背景音乐
    /// </summary>
    /// <param name="ac">指定音乐</param>
	[FunctionInfo(Name = "删除背景音乐", Text = "删除背景音乐·")]
    public static void RemoveBGMusic(AudioClip ac)
    {
        // Pauses all background sources, takes out the last one with this clip, and plays whatever
        // is now on top. If the clip is absent, the top source is simply replayed.
        AudioSource audioSource = null;
        for(int i = 0; i < GetInstance().bgMusicList.Count; i++)
        {
            GetInstance().bgMusicList[i].Pause();
            if(GetInstance().bgMusicList[i].clip == ac)
            {
                audioSource = GetInstance().bgMusicList[i];
            }
        }
        if(audioSource != null){
            GetInstance().bgMusicList.Remove(audioSource);
        }
        if (GetInstance().bgMusicList.Count >= 1)
        {
            GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1].Play();
			//继续播放
			if(audioSource != null && audioSource.clip == GetInstance().bgMusicList[GetInstance().bgMusicList.Count-1].clip)
            GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1].time = audioSource.time;
        }
        if (audioSource != null)
        {
            // The removed source is deleted as music, which also destroys its component.
            Delete(audioSource,true);
        }
    }
    /// <summary>
    /// 清空全部背景音乐
    /// </summary>
    public static void ClearAll()
    {
        GetInstance().Clear();
    }
	/// <summary>
    /// 删除全部背景音乐
    /// </summary>
	[FunctionInfo(Name = "删除全部背景音乐", Text = "删除全部背景音乐")]
    public static void RemoveBGMusic_All()
    {
        // Each background source is removed from musicList and destroyed before the stack is
        // emptied.
        for (int i = 0; i < GetInstance().bgMusicList.Count; i++)
        {
            Delete(GetInstance().bgMusicList[i], true);
        }
        GetInstance().bgMusicList.Clear();
    }
    /// <summary>
    /// 获取当前的背景音乐
    /// </summary>
    /// <returns>AudioSource</returns>
	[FunctionInfo(Name = "当前背景音乐", Text = "当前的背景音乐", Type = "R")]
    public static AudioSource GetCurrentBGMusic()
    {
        // Top of the stack. This is the one AddBGMusic and RemoveBGMusic leave playing.
        if (GetInstance().bgMusicList.Count > 0)
        {
            return GetInstance().bgMusicList[GetInstance().bgMusicList.Count - 1];
        }
        return null;
    }
    /// <summary>
    /// 获取当前正在播放的音乐
    /// </summary>
    /// <returns>播放中的音乐</returns>
    public static AudioSource GetCurrentMusic()
    {
        // Checks enabled, the flag StopPlaying clears, not isPlaying. It returns the first enabled
        // music source in list order.
        for (int i = 0; i < GetInstance().musicList.Count; i++)
        {
            if (GetInstance().musicList[i].enabled)
            {
                return GetInstance().musicList[i];
            }
        }
        return null;
    }
    public static void AddAudioSource(AudioSource audioSource)
    {
        if(audioSource == null)
        {
            return;
        }
        // Outside sources take the music volume now and follow later SetMusicVolume calls through
        // exList.
        audioSource.volume = GetInstance().musicVolume;
        GetInstance().exList.Add(audioSource);
    }
    /// <summary>
    /// 创建声音
    /// </summary>
    /// <param name="ac">音轨</param>
    /// <param name="isMusic">不是音效</param>
    /// <param name="loop">循环</param>
    public static void Create(AudioClip ac,bool isMusic = false, bool loop = false)
    {
        if (ac == null)
        {
            Debug.LogError("AudioClip is Null");
            return;
        }
        // The source is added to the manager's own GameObject, so SetActive(false) on the manager
        // silences it too.
        AudioSource audioSource = GetInstance().gameObject.AddComponent<AudioSource>();
        audioSource.clip = ac;
        audioSource.loop = loop;
        audioSource.Play();
        if (isMusic)
        {
            audioSource.volume = GetInstance().musicVolume;
            GetInstance().musicList.Add(audioSource);
        }
        else
        {
            audioSource.volume = GetInstance().soundVolume;
            GetInstance().soundList.Add(audioSource);
        }
        lastCreatedAudioSource = audioSource;
    }
    /// <summary>
    /// 删除声音
    /// </summary>
    /// <param name="audioSource">音频组件</param>
	[FunctionInfo(Name = "删除声音", Text = "删除·")]
    public static void TDelete(AudioSource audioSource)
    {
        // Routes by membership: a source found in musicList is deleted as music, and anything else
        // is handled as a sound.
        if (GetInstance().musicList.Contains(audioSource))
        {
            Delete(audioSource, true);
        }
        else
        {
            Delete(audioSource);
        }
    }
    /// <summary>
    /// 停止声音播放
    /// </summary>
    /// <param name="audioSource">音频组件</param>
	[FunctionInfo(Name = "停止播放", Text = "停止播放·")]
    public static void StopPlaying(AudioSource audioSource)
    {
        // Stopping and resuming toggle the component's enabled flag, which PlayingIsStop reads
        // back.
        audioSource.enabled = false;
    }
    /// <summary>
    /// 恢复声音播放
    /// </summary>
    /// <param name="audioSource">音频组件</param>
	[FunctionInfo(Name = "恢复播放", Text = "恢复播放·")]
    public static void StartPlaying(AudioSource audioSource)
    {
        audioSource.enabled = true;
    }
    /// <summary>
    /// 获取声音播放是否已停止
    /// </summary>
    /// <param name="audioSource">音频组件</param>
	[FunctionInfo(Name = "播放是停止的", Text = "·的播放是停止的", Type = "R")]
    public static bool PlayingIsStop(AudioSource audioSource)
    {
        return !audioSource.enabled;
    }
    /// <summary>
    /// 设置循环状态
    /// </summary>
    /// <param name="audioSource">音频组件</param>
    /// <param name="isLoop">循环状态</param>
	[FunctionInfo(Name = "设置循环状态", Text = "设置·的循环状态为·")]
    public static void SetLoopState(AudioSource audioSource, bool isLoop = true)
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.loop = isLoop;
    }
	/// <summary>
	/// 获取循环状态
	/// </summary>
	[FunctionInfo(Name = "循环状态", Text = "·的循环状态")]
    public static bool GetLoopState(AudioSource audioSource)
    {
		if (audioSource == null)
        {
            return false;
        }
        return audioSource.loop;
    }
    /// <summary>
    /// 设置播放速度
    /// </summary>
    /// <param name="audioSource">音频组件</param>
    /// <param name="playSpeed">播放速度</param>
	[FunctionInfo(Name = "设置播放速度", Text = "设置·的播放速度为·")]
    public static void SetPlaySpeed(AudioSource audioSource, float playSpeed = 1)
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.pitch = playSpeed;
    }
	/// <summary>
    /// 获取播放速度
    /// </summary>
	[FunctionInfo(Name = "播放速度", Text = "·的播放速度")]
    public static float GetPlaySpeed(AudioSource audioSource)
    {
        if (audioSource == null)
        {
            return 1;
        }
        return audioSource.pitch;
    }
    /// <summary>
    /// 设置播放音量
    /// </summary>
    /// <param name="audioSource">音频组件</param>
    /// <param name="volume">播放音量</param>
	[FunctionInfo(Name = "设置播放音量", Text = "设置·的播放音量为·")]
    public static void SetPlayVolume(AudioSource audioSource, float volume = 1)
    {
        if (audioSource == null)
        {
            return;
        }
        // Scales by the category volume. Example: music volume 0.5 and volume 0.8 give 0.4.
        // Sources in neither list get the raw value. A later SetMusicVolume or SetSoundVolume
        // replaces the result.
        if (GetInstance().musicList.Contains(audioSource))
        {
            audioSource.volume = volume * GetInstance().MusicVolume;
        }
        else if (GetInstance().soundList.Contains(audioSource))
        {
            audioSource.volume = volume * GetInstance().SoundVolume;
        }
        else
        {
            audioSource.volume = volume;
        }
    }
	/// <summary>
    /// 获取播放音量
    /// </summary>
	[FunctionInfo(Name = "播放音量", Text = "·的播放音量", Type = "R")]
    public static float GetPlayVolume(AudioSource audioSource)
    {
        if (audioSource == null)
        {
            return 1;
        }
        return audioSource.volume;
    }
    /// <summary>
    /// 设置声音的状态
    /// </summary>
    /// <param name="be">
    /// true为开启声音
    /// false为关闭声音
    /// </param>
	[FunctionInfo(Name = "设置状态", Text = "设置声音的状态为·" ,Explain = "true为开启声音，false为关闭声音")]
    public static void SetActive(bool be)
    {
        // Switches the whole manager GameObject, which also triggers OnDisable and its
        // unsubscribe.
        GetInstance().gameObject.SetActive(be);
    }
	/// <summary>
    /// 删除某个声音
    /// </summary>
    /// <returns>
    /// 是否删除成功
    /// </returns>
    public static bool Delete(AudioSource audioSource,bool isMusic = false)
    {
        // isMusic picks the list to remove from. The component is destroyed even when it was not
        // in that list. The result only says whether a list entry was removed. bgMusicList is left
        // to the caller.
        bool isDelete = false;
        if (isMusic)
        {
            if (GetInstance().musicList.Contains(audioSource))
            {
                GetInstance().musicList.Remove(audioSource);
                isDelete = true;
            }
        }
        else
        {
            if (GetInstance().soundList.Contains(audioSource))
            {
                GetInstance().soundList.Remove(audioSource);
                isDelete = true;
            }
        }
        Destroy(audioSource);
        return isDelete;
    }
	/// <summary>
    /// 更新声音状况
    /// </summary>
    void Update()
    {
        // Non-looping sources that are no longer playing are removed every frame, and looping ones
        // never are. A paused source reports isPlaying false, so a non-looping background track
        // paused by AddBGMusic is dropped here.
        for (int i = 0; i < musicList.Count; i++)
        {
            if ((!musicList[i].isPlaying) && (!musicList[i].loop))
            {
                // Taken off the background stack first, because Delete only touches musicList.
                bgMusicList.Remove(musicList[i]);
                if (Delete(musicList[i], true))
                {
                    i--;
                }
            }
        }
        for (int i = 0; i < soundList.Count; i++)
        {
            if ((!soundList[i].isPlaying) && (!soundList[i].loop))
                if (Delete(soundList[i]))
                {
                    i--;
                }
        }
    }
}
