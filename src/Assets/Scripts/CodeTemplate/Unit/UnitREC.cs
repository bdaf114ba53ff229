/*
 * Records a unit's state as UnitRECAction keyframes in the form UnitPlayback replays. On every
 * physics tick, UnitREC samples the unit and appends an action holding only the fields that
 * changed. If nothing changed, it adds the tick's duration to a trailing wait action. UnitRECInfo
 * bundles the actions with player metadata, and UnitRECManager keeps live recorders findable by
 * game id. Recording stops once the recorded time exceeds MAXRECTIME seconds, and pauses when the
 * unit becomes null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A null pos, rotate, scale, levelID or ani means that value is unchanged since the previous
/// action. waitTime delays the application of the action's transform and hide fields in playback.
/// </summary>
[Serializable]
public class UnitRECAction
{
    public VectorData pos, rotate, scale;
    public string levelID;
    public bool isHide;
    public float waitTime;
    [Newtonsoft.Json.JsonIgnore]
    public float waitTime_;
    public string ani;
    public bool isDeath;

    private Vector2 cPos, cRotate, cScale;
    private string cLevelID, cAni;
    private bool cIsHide;
    private Vector2 lastPos, lastRotate, lastScale;
    private string lastLevelID, lastAni;
    private bool lastIsHide;
    private VectorData pos_ = new VectorData(), rotate_ = new VectorData(), scale_ = new VectorData();

    /// <summary>
    /// Builds a delta against the values saved by this same object's previous call. The pos, rotate
    /// and scale fields reuse three private buffers, so the next call overwrites values already
    /// handed out. cLevelID keeps its old value when the unit has no level data.
    /// </summary>
    public void Set(Unit unit) {
        if (unit == null) return;
        cPos = unit.GetPos();
        cRotate = unit.GetRotate_EulerAngles();
        cScale = unit.GetScale();
        if (unit.GetLevel() != null && unit.GetLevel().ld != null) {
            cLevelID = unit.GetLevel().ld.id;
        }
        if (unit.ua != null) {
            cAni = unit.ua.GetCurrentAnimationName();
        }
        
        // Clearing first ensures only fields that changed in this call are non-null.
        pos = null; rotate = null; scale = null; ani = null; levelID = null;
        if (cPos != lastPos) {
            pos_.Set(cPos);
            pos = pos_;
        }
        if (cRotate != lastRotate) {
            rotate_.Set(cRotate);
            rotate = rotate_;
        }
        if (cScale != lastScale) {
            scale_.Set(cScale);
            scale = scale_;
        }
        if (cLevelID != lastLevelID) {
            levelID = cLevelID;
        }
        if (unit.ua != null && cAni != lastAni) {
            ani = unit.ua.GetCurrentAnimationName();
        }

        lastPos = cPos;
        lastRotate = cRotate;
        lastScale = cScale;
        lastLevelID = cLevelID;
        lastAni = cAni;
        lastIsHide = cIsHide;
        isHide = !unit.GetActive();
    }
}

[Serializable]
public class UnitRECInfo
{
    public int waitFrame;
    public string playerName;
    public string playerID;
    public int ver;
    public string gVer;
    public UnitRECAction[] uras;
}

/// <summary>
/// Plain singleton; Add ignores a recorder that is already listed.
/// </summary>
public class UnitRECManager
{
    private static UnitRECManager instance = null;
    private List<UnitREC> urList = new List<UnitREC>();

    public static UnitRECManager GetInstance() {
        if (instance == null) {
            instance = new UnitRECManager();
        }
        return instance;
    }

    public static void Add(UnitREC ur) {
        if(!GetInstance().urList.Contains(ur)) GetInstance().urList.Add(ur);
    }

    public static void Remove(UnitREC ur) {
        if (GetInstance().urList.Contains(ur)) GetInstance().urList.Remove(ur);
    }

    /// <summary>
    /// Linear scan with ordinal string equality; the first match wins.
    /// </summary>
    public static UnitREC Get(string gameID) {
        for(int i = 0; i < GetInstance().urList.Count; i++) {
            if(GetInstance().urList[i].id == gameID) {
                return GetInstance().urList[i];
            }
        }
        return null;
    }
}

public class UnitREC : MonoBehaviour
{
    private Unit unit;
    private float recTime;
    /// <summary>
    /// Compared against recTime, which grows by fixedDeltaTime, so this is in seconds.
    /// </summary>
    public const int MAXRECTIME = 360;

    public string id;

    private Vector2 pos;
    private Vector2 lastPos;
    public Vector2 rotate;
    public Vector2 lastRotate;
    public Vector2 scale;
    public Vector2 lastScale;
    private Level level;
    private Level lastLevel;
    private string ani;
    private string lastAni;
    private bool activeSelf;
    private bool lastActiveSelf;
    private float waitTime;
    public const int waitFrame = 0;
    private int waitFrame_;

    private bool isPause;

    private List<UnitRECAction> uraList = new List<UnitRECAction>();

    public bool IsOvertime() {
        if (recTime > MAXRECTIME) return true;
        else return false;
    }

    /// <summary>
    /// The recorder survives scene loads and is registered with UnitRECManager at creation.
    /// </summary>
    public static UnitREC Create(Unit unit, string gameID) {
        UnitREC ur = new GameObject("UnitRec").AddComponent<UnitREC>();
        ur.SetUnit(unit);
        ur.id = gameID;
        DontDestroyOnLoad(ur.gameObject);
        UnitRECManager.Add(ur);
        return ur;
    }

    public void SetUnit(Unit unit) {
        this.unit = unit;
    }

    public void SetURAS(UnitRECAction[] ura) {
        // A null or empty array leaves the current actions in place; otherwise they are replaced.
        if (ura == null || ura.Length <= 0) return;
        uraList.Clear();
        for(int i = 0; i < ura.Length; i++) {
            uraList.Add(ura[i]);
        }
    }

    public void SetRECTime(float time) {
        recTime = time;
    }

    private void FixedUpdate() {
        if (isPause) return;
        // Once the unit is gone, recording stays paused until UnPause is called.
        if(unit == null) {
            Pause();
            return;
        }
        if (waitFrame_ > 0) {
            waitFrame_--;
            return;
        }
        waitFrame_ = 0;

        // Checked before adding time, so recording stops on the first tick after recTime passes
        // 360.
        if (IsOvertime()) return;
        recTime += Time.fixedDeltaTime;

        pos = unit.GetPos();
        scale = unit.GetScale();
        rotate = unit.transform.eulerAngles;
        level = unit.GetLevel();
        ani = unit.ua.GetCurrentAnimationName();
        activeSelf = unit.gameObject.activeSelf;

        // On the first tick the last values are still defaults, so the first sample usually
        // produces an action with the level and any non-zero transform.
        if (pos != lastPos || rotate != lastRotate || scale != lastScale || level != lastLevel || ani != lastAni || activeSelf != lastActiveSelf) {
            UnitRECAction ura = CreateURA();
            if (lastLevel != level) {
                ura.levelID = level.ld.id;
            }
            if (pos != lastPos) {
                ura.pos = VectorData.Create(pos);
            }
            if (scale != lastScale) {
                ura.scale = VectorData.Create(scale);
            }
            if (rotate != lastRotate) {
                ura.rotate = VectorData.Create(rotate);
            }
            if(ani != lastAni) {
                ura.ani = ani;
            }
            if(activeSelf != lastActiveSelf) {
                // isHide is only written when visibility changes; an action made for another
                // change keeps the default false.
                ura.isHide = !activeSelf;
            }
        } else {
            UnitRECAction wait = GetWaitURA();
            wait.waitTime += Time.fixedDeltaTime;
        }

        lastPos = pos;
        lastRotate = rotate;
        lastScale = scale;
        lastLevel = level;
        lastAni = ani;
        lastActiveSelf = activeSelf;
    }

    public void Pause() {
        isPause = true;
    }

    public void UnPause() {
        isPause = false;
    }

    public void Delete() {
        uraList.Clear();
        uraList = null;
        UnitRECManager.Remove(this);
        Destroy(gameObject);
    }

    public UnitRECAction[] GetURAS() {
        // The array is new, but the action objects are the recorder's own.
        return uraList.ToArray();
    }

    private UnitRECAction CreateURA() {
        UnitRECAction ura = new UnitRECAction();
        uraList.Add(ura);
        return ura;
    }

    /// <summary>
    /// Idle time is added to the last action unless that action carries pos or levelID. For
    /// example, a move tick, then two idle ticks, gives a pos action followed by one wait action of
    /// two ticks. An action with only an animation or rotation change absorbs the idle time itself.
    /// </summary>
    private UnitRECAction GetWaitURA() {
        if (uraList.Count <= 0) uraList.Add(new UnitRECAction());
        else if (uraList[uraList.Count - 1].pos != null || uraList[uraList.Count - 1].levelID != null) {
            uraList.Add(new UnitRECAction());
        }
        return uraList[uraList.Count - 1];
    }
}
