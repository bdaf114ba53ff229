/*
 * Turns a LevelData's placed-unit records (ld.puda.pudArray) into runtime Units in a game scene,
 * or into PlaceUnits through PlaceUnitManager in other scenes, and exposes level queries and edits
 * as static and instance members tagged with FunctionInfo. CreateUnit spawns every record, or only
 * those overlapping createRect, and skips records already flagged isCreateEnd; spawned units are
 * kept in unitList, and the isCreateEnd field marks a finished full pass. ReCreateUnit deletes
 * units whose live state has drifted from their records and leaves the respawn to ReCreateUnit_ on
 * a later frame. SetActive delays both unit creation and deactivation by a frame through Timer.
 * Awake and OnDestroy keep puList in step with PlaceUnitManager's create and delete events.
 */
using System;
using System.IO;
using System.Collections.Generic;
using static Data;

using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
[FunctionClassInfo( Name = "关卡" )]
public class Level : MonoBehaviour
{
    /// <summary>
    /// Source of the name, the four edge offsets and the placed-unit records that nearly every
    /// method here reads or writes.
    /// </summary>
    public LevelData ld;
    public bool createPMEnd;

    /// <summary>
    /// Set only while SendEnterLevelEvent or SendExitLevelEvent is invoking handlers, and reset to
    /// null once they return.
    /// </summary>
    [FunctionInfo( Name = "触发的关卡" )]
    public static Level triggerLevel;

    /// <summary>
    /// Assigned by CreateLevel and CopyLevel.
    /// </summary>
    [FunctionInfo( Name = "最后创建的关卡", Type = "R" )]
    public static Level LastCreatedLevel;

    /// <summary>
    /// Filled and emptied by OnCreatePlaceUnit and OnDeletePlaceUnit, which keep only place units
    /// whose level is this one; Delete clears it.
    /// </summary>
    public List<PlaceUnit> puList= new List<PlaceUnit>();
    /// <summary>
    /// Units spawned by CreateUnit(PlaceUnitData), searched by ID to avoid spawning a record twice;
    /// destroyed entries can read as null and are pruned in the recreate paths.
    /// </summary>
    List<Unit> unitList = new List<Unit>();
    List<Unit> initSkillUnitList = new List<Unit>();

    /// <summary>
    /// An empty Rect means no area filter; any other value makes CreateUnit spawn only overlapping
    /// records and leave isCreateEnd unset.
    /// </summary>
    Rect createRect = new Rect();

    bool isCreateEnd;

    /// <summary>
    /// Cached once by CreateUnit_; while it is non-null, later CreateUnit_ calls return at once.
    /// </summary>
    SK_CreateUnitArea cua;

    /// <summary>
    /// Records queued for respawn by ReCreateUnit and ReCreateUnit_; the list is reused and cleared
    /// on each ReCreateUnit.
    /// </summary>
    List<PlaceUnitData> reCreatePUDList;

    [FunctionInfo( Name = "当进入关卡" )]
    public static event D_Void E_OnEnterLevel;
    public void SendEnterLevelEvent()
    {
        // triggerLevel is set around the invocation so handlers can tell which level raised the
        // event.
        if( E_OnEnterLevel!=null )
        {
            triggerLevel = this;
            E_OnEnterLevel();
            triggerLevel = null;
        }
    }
    [FunctionInfo( Name = "当离开关卡" )]
    public static event D_Void E_OnExitLevel;
    public void SendExitLevelEvent()
    {
        if( E_OnExitLevel!=null )
        {
            triggerLevel = this;
            E_OnExitLevel();
            triggerLevel = null;
        }
    }

    [FunctionInfo( Name = "关卡比较", Text = "···", Type = "R" )]
    public static bool LevelComparison( Level level, ComparisonOperator2 co, Level level2 )
    {
        // Compares the two levels by reference, and co decides how that boolean result is turned
        // into the returned value.
        return co.Get( level == level2 );
    }

    [FunctionInfo( Name = "选择关卡", Text = "选择·" )]
    public void SelectLevel()
    {
        LevelManager.SelectLevel( this );
    }
    [FunctionInfo( Name = "当前关卡", Type = "R" )]
    public static Level GetCurrentLevel()
    {
        return LevelManager.CurrentLevel;
    }

    [FunctionInfo( Name = "设置关卡名字", Text = "设置·的关卡名字为·" )]
    public void SetLevelName( string name )
    {
        ld.name = name;
    }
    [FunctionInfo( Name = "关卡名字", Text = "·的名字" )]
    public string GetLevelName()
    {
        return ld.name;
    }

    [FunctionInfo(Name = "通过名字获取关卡", Text = "获取名字为·的关卡", Type = "R")]
    public static Level GetLevel(string name)
    {
        return LevelManager.GetLevel_Name(name);
    }

    [FunctionInfo( Name = "设置关卡大小", Text = "设置·的左大小为·，右大小为·，上大小为·，下大小为·" )]
    public void SetLevelSize( int leftSize, int rightSize, int upSize, int downSize )
    {
        // Overwrites all four edges; this setter and every size or offset setter below then
        // re-selects the level through LevelManager.
        ld.leftOffset_Game = leftSize;
        ld.rightOffset_Game = rightSize;
        ld.upOffset_Game = upSize;
        ld.downOffset_Game = downSize;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡大小(向量)", Text = "设置·的大小为·" )]
    public void SetLevelSize_Vector( Vector2 v )
    {
        // The sign of each component picks the edge: negative x sets left, positive x sets right,
        // and zero changes neither. For v = (-3.7, 5), left becomes -3 after the int cast
        // truncates toward zero, up becomes 5, and right and down stay as they were.
        if( v.x < 0 )
        {
            ld.leftOffset_Game = (int)v.x;
        }
        else if( v.x > 0 )
        {
            ld.rightOffset_Game = (int)v.x;
        }

        if( v.y > 0 )
        {
            ld.upOffset_Game = (int)v.y;
        }
        else if( v.y < 0 )
        {
            ld.downOffset_Game = (int)v.y;
        }

        SelectLevel();
    }

    [FunctionInfo( Name = "设置关卡大小(左)", Text = "设置·的左大小为·" )]
    public void SetLevelLeftSize( int size )
    {
        ld.leftOffset_Game = size;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡大小(右)", Text = "设置·的右大小为·" )]
    public void SetLevelRightSize( int size )
    {
        ld.rightOffset_Game = size;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡大小(上)", Text = "设置·的上大小为·" )]
    public void SetLevelUpSize( int size )
    {
        ld.upOffset_Game = size;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡大小(下)", Text = "设置·的下大小为·" )]
    public void SetLevelDownSize( int size )
    {
        ld.downOffset_Game = size;

        SelectLevel();
    }
    [FunctionInfo( Name = "关卡大小(左)", Text = "·的左大小", Type = "R" )]
    public int GetLevelLeftSize()
    {
        return ld.leftOffset_Game;
    }
    [FunctionInfo( Name = "关卡大小(右)", Text = "·的左大小", Type = "R" )]
    public int GetLevelRightSize()
    {
        return ld.rightOffset_Game;
    }
    [FunctionInfo( Name = "关卡大小(上)", Text = "·的左大小", Type = "R" )]
    public int GetLevelUpSize()
    {
        return ld.upOffset_Game;
    }
    [FunctionInfo( Name = "关卡大小(下)", Text = "·的左大小", Type = "R" )]
    public int GetLevelDownSize()
    {
        return ld.downOffset_Game;
    }
    [FunctionInfo( Name = "关卡大小", Text = "·的大小", Type = "R" )]
    public Vector2 GetLevelSize()
    {
        return GetSize();
    }
    [FunctionInfo( Name = "关卡中心", Text = "·的中心", Type = "R" )]
    public Vector2 GetLevelCenter()
    {
        return GetCenter();
    }
    [FunctionInfo( Name = "设置关卡偏移", Text = "设置·的左偏移·，右偏移·，上偏移·，下偏移·" )]
    public void SetLevelOffset( int leftOffset, int rightOffset, int upOffset, int downOffset )
    {
        // Offsets are added to the current edges instead of replacing them, so a left edge of 4
        // with an offset of 2 becomes 6.
        ld.leftOffset_Game += leftOffset;
        ld.rightOffset_Game += rightOffset;
        ld.upOffset_Game += upOffset;
        ld.downOffset_Game += downOffset;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡偏移(左)", Text = "设置·的左偏移·" )]
    public void SetLevelLeftOffset( int offset )
    {
        ld.leftOffset_Game += offset;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡偏移(右)", Text = "设置·的右偏移·" )]
    public void SetLevelRightOffset( int offset )
    {
        ld.rightOffset_Game += offset;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡偏移(上)", Text = "设置·的上偏移·" )]
    public void SetLevelUpOffset( int offset )
    {
        ld.upOffset_Game += offset;

        SelectLevel();
    }
    [FunctionInfo( Name = "设置关卡偏移(下)", Text = "设置·的下偏移·" )]
    public void SetLevelDownOffset( int offset )
    {
        ld.downOffset_Game += offset;

        SelectLevel();
    }

    [FunctionInfo( Name = "边界墙(左)", Type = "R" )]
    public static Unit GetLevelWall_L()
    {
        // Wall indices are 1 for left, 0 for right, 2 for up and 3 for down.
        return LevelManager.Wall[1].GetComponent<Unit>();
    }
    [FunctionInfo( Name = "边界墙(右)", Type = "R" )]
    public static Unit GetLevelWall_R()
    {
        return LevelManager.Wall[0].GetComponent<Unit>();
    }
    [FunctionInfo( Name = "边界墙(上)", Type = "R" )]
    public static Unit GetLevelWall_U()
    {
        return LevelManager.Wall[2].GetComponent<Unit>();
    }
    [FunctionInfo( Name = "边界墙(下)", Type = "R" )]
    public static Unit GetLevelWall_D()
    {
        return LevelManager.Wall[3].GetComponent<Unit>();
    }
    [FunctionInfo(Name = "创建关卡", Text = "创建一个名字为·的关卡")]
    public static void CreateLevel(string name)
    {
        // The new LevelData has only its name set.
        LastCreatedLevel = LevelManager.CreateLevel(new LevelData { name = name});
    }
    [FunctionInfo(Name = "复制关卡(慎用)", Text = "复制·，命名为·")]
    public void CopyLevel(string name)
    {
        // The local ld hides the field; the object returned by Tool.CopyOjbect is the one renamed
        // and handed to LevelManager.CreateLevel.
        LevelData ld = (LevelData)Tool.CopyOjbect(this.ld);
        ld.name = name;
        LastCreatedLevel = LevelManager.CreateLevel(ld);
    }
    [FunctionInfo(Name = "删除关卡(慎用)", Text = "删除·")]
    public void DeleteLevel()
    {
        LevelManager.Delete(this);
    }

    public bool IsCreateEnd
    {
        get
        {
            return isCreateEnd;
        }
    }

    public Unit[] GetAllUnit()
    {
        return this.GetComponentsInChildren<Unit>();
    }

    void Start()
    {

    }
    /// <summary>
    /// Runs only after a full creation pass. Player units are handed to this level with SetLevel
    /// and kept, other units are deleted, and unitList is emptied before a fresh CreateUnit pass,
    /// which still skips records flagged isCreateEnd.
    /// </summary>
    public void Load()
    {
        if( !isCreateEnd )
            return;
        // A snapshot array is iterated, so deleting units does not disturb the loop.
        Unit[] units = unitList.ToArray();
        for( int i = 0; i < units.Length; i++ )
        {
            if( units[i].IsPlayerUnit )
            {
                units[i].SetLevel( this );
            }
        }
        for( int i = 0; i < units.Length; i++ )
        {
            if( !units[i].IsPlayerUnit )
            {
                units[i].Delete();
            }
        }
        unitList.Clear();
        isCreateEnd = false;
        CreateUnit();
    }
    /// <summary>
    /// Returns an already spawned unit with this ID, otherwise spawns the first record with that
    /// ID; returns null when no record matches or the spawn yields nothing.
    /// </summary>
    public Unit CreateUnit(string id)
    {
        for( int i = 0; i < unitList.Count; i++ )
        {
            if( unitList[i].ID == id )
            {
                return unitList[i];
            }
        }

        for( int i = 0; i < ld.puda.pudArray.Length; i++ )
        {
            if( ld.puda.pudArray[i].ID == id )
            {
                return CreateUnit( ld.puda.pudArray[i] );
            }
        }

        return null;
    }
    /// <summary>
    /// Matches on record type rather than ID: an existing place unit wins, otherwise the first
    /// record of that type is created; missing level data gives null.
    /// </summary>
    public PlaceUnit CreatePlaceUnit_Type(string type)
    {
        for( int i = 0; i < puList.Count; i++ )
        {
            if( puList[i].pud.type == type )
            {
                return puList[i];
            }
        }

        if( this.ld == null || this.ld.puda == null || this.ld.puda.pudArray == null )
            return null;

        for( int i = 0; i < ld.puda.pudArray.Length;i++)
        {
            if( ld.puda.pudArray[i].type == type)
            {
                return PlaceUnitManager.CreatePlaceUnit(ld.puda.pudArray[i], this);
            }
        }

        return null;
    }
    /// <summary>
    /// Same lookup as the type version but by ID, and without the null guard on ld.puda.
    /// </summary>
    public PlaceUnit CreatePlaceUnit(string id)
    {
        for( int i = 0; i < puList.Count; i++ )
        {
            if( puList[i].pud.ID == id )
            {
                return puList[i];
            }
        }

        for( int i = 0; i < ld.puda.pudArray.Length; i++ )
        {
            if( ld.puda.pudArray[i].ID == id )
            {
                return PlaceUnitManager.CreatePlaceUnit(ld.puda.pudArray[i], this);
            }
        }

        return null;
    }
    /// <summary>
    /// In a game scene this returns an existing unit with the same ID; records of type "Null" spawn
    /// nothing. A unit is created only when the archive has no entry for the ID or the entry is not
    /// flagged isDelete.
    /// </summary>
    public Unit CreateUnit(PlaceUnitData pud)
    {
        if (Scene.IsGameScene)
        {
            for (int i = 0; i < unitList.Count; i++)
            {
                if (unitList[i].ID == pud.ID)
                {
                    return unitList[i];
                }
            }

            if (!pud.type.Equals("Null"))
            {
                GameArchiveData.UnitArchiveData UAD = GameData.GetInstance().Gad.GetUnitArchiveData(pud.ID, false);
                if (UAD == null || (UAD != null && !UAD.isDelete))
                {
                    UnitData ud = GameData.GetInstance().uda.GetUnitData(pud.type);
                    // The type's UnitData goes through Tool.CopyOjbect, and the record's oada
                    // overrides are applied to the result; copyUnitData is false because this copy
                    // is passed in.
                    ud = (UnitData)Tool.CopyOjbect(ud);
                    if (pud.oada != null)
                    {
                        pud.oada.SetObjectAttributes(ud);
                    }

                    Unit.CreateParameter cp = new Unit.CreateParameter();
                    cp.Level = this;
                    cp.copyUnitData = false;
                    cp.createSkill = false;
                    cp.pud = pud;
                    Unit u = Unit.Create(ud, pud.pos.ToVector3(), cp);
                    u.UpdatePivot(false);
                    u.UD.AddTargetType("InitUnit");
                    // The unit is listed and its record flagged before InitSkill, so a CreateUnit
                    // call for the same ID made during skill setup returns this unit.
                    unitList.Add(u);
                    pud.isCreateEnd = true;
                    u.InitSkill();
                    SetPointing(u);
                    return u;
                }
            }
        }
        else
        {
            // Outside a game scene a PlaceUnit is created only if none exists for this ID; both
            // branches return null.
            for( int i = 0; i < puList.Count; i++ )
            {
                if( puList[i].pud.ID == pud.ID )
                {
                    return null;
                }
            }
            PlaceUnitManager.CreatePlaceUnit( pud, this );
        }
        return null;
    }
    /// <summary>
    /// In a game scene, an area-creation skill cached by Game limits spawning to its unit's rect;
    /// without one, a full pass runs.
    /// </summary>
    public void CreateUnit_()
    {
        if( cua != null )
            return;

        cua = Game.CacheGameArchiveData.CreateUnitAreaSK;
        if( cua != null )
        {
            CreateUnit_Rect( cua.unit.GetRect() );
        }
        else
        {
            CreateUnit();
        }
    }
    public void CreateUnit_Rect(Rect r)
    {
        createRect = r;
        // A non-empty rect grows by 1 in width and height while its position stays, so (0,0,4,2)
        // becomes (0,0,5,3) with xMax 5 and yMax 3.
        if( r != new Rect() )
        {
            createRect.size += new Vector2( 1, 1 );
        }

        CreateUnit();
    }
    /// <summary>
    /// Runs in two phases: it deletes trigger-created units, then deletes units that differ from
    /// their records, and it leaves their respawn to ReCreateUnit_ on a delayed frame.
    /// </summary>
    public void ReCreateUnit(Unit[] units, bool reAll = false)
    {
        if( reCreatePUDList == null )
        {
            reCreatePUDList = new List<PlaceUnitData>();
        }
        reCreatePUDList.Clear();
        if( units == null )
        {
            // A null array means every unit known to UnitManager.
            units = UnitManager.GetInstance().UnitList.ToArray();
        }
        for( int i = 0; i < units.Length; i++ )
        {
            Unit u = units[i];
            // bb true keeps the unit. Taken together, a trigger-creator unit of this level that is
            // not itself in unitList is deleted unless some unitList entry belongs to another
            // level; when unitList is empty, every such unit is deleted.
            bool bb = !u.isTriggerCreator || u.Level != this;
            for( int j = 0; j < unitList.Count; j++ )
            {
                if( !u.isTriggerCreator || u.Level != this.unitList[j].Level || u == this.unitList[j] )
                {
                    bb = true;
                    break;
                }
            }
            if( !bb )
                u.Delete();
        }

        for( int i = 0; i < this.unitList.Count; i++ )
        {
            Unit u = unitList[i];
            if( u == null )
            {
                // Stepping i back keeps the loop from skipping the element that shifts into the
                // removed slot.
                unitList.RemoveAt( i );
                i--;
                continue;
            }
            PlaceUnitData pud = u.pud;
            if( pud != null )
            {
                // Respawn when reAll is set, or when the active flag, Death state, pending skill
                // reloads, position, rotation or sprite size differs from the record; each record
                // is queued once.
                if( reAll || u.GetActive() != pud.GetUnitData().active || u.GetState( UnitStateType.Death ) != null || u.GetReLoadSkillCount() > 0
                    || pud.pos.ToVector2() != u.GetPos(0) || pud.rotate.ToVector3() != u.GetRotate_EulerAngles() || pud.size.ToVector2() != u.us.spriteSize)
                {
                    unitList.RemoveAt( i );
                    i--;
                    if (!reCreatePUDList.Contains(u.pud))
                    {
                        reCreatePUDList.Add(u.pud);
                    }
                    u.Delete();
                }
            }
        }
        // Respawning is left to ReCreateUnit_ on a later frame.
        Timer.Create_DelayFrame(ReCreateUnit_);
    }

    /// <summary>
    /// True only while ReCreateUnit_ is respawning queued records.
    /// </summary>
    bool canFind = false;
    public bool CanFind
    {
        get
        {
            return canFind;
        }
    }
    void ReCreateUnit_()
    {
        // Also queues every record whose ID no longer has a live unit in unitList, and prunes null
        // entries along the way.
        PlaceUnitData[] pud = ld.puda.pudArray;
        for( int i = 0; i < pud.Length; i++ )
        {
            bool bb = false;
            for( int j = 0; j < unitList.Count; j++ )
            {
                if( unitList[j] == null )
                {
                    unitList.RemoveAt( j );
                    j--;
                    Debug.Log( 1111111 );
                    continue;
                }
                if( pud[i].ID == unitList[j].ID )
                {
                    bb = true;
                    break;
                }
            }
            if( !bb && !reCreatePUDList.Contains(pud[i]))
            {
                reCreatePUDList.Add( pud[i] );
            }
        }

        canFind = true;

        // All queued flags are cleared and the IDs are removed from UnitManager's external-level
        // list before any spawn. The second loop can then skip a record that an earlier spawn in
        // the same loop has already created.
        for( int i = 0; i < reCreatePUDList.Count; i++ )
        {
            reCreatePUDList[i].isCreateEnd = false;
            UnitManager.GetInstance().RemoveIDInExternalLevelUnitIDList( reCreatePUDList[i].ID );
        }

        for( int i = 0; i < reCreatePUDList.Count; i++ )
        {
            if( !reCreatePUDList[i].isCreateEnd )
            {
                CreateUnit(reCreatePUDList[i]);
            }
        }

        canFind = false;
    }
	
    /// <summary>
    /// Pending delayed creation scheduled by SetActive; CreateUnit clears it first so SetActive can
    /// schedule again.
    /// </summary>
    Timer createUnitTimer = null;
    public void CreateUnit()
    {
        createUnitTimer = null;
        bool b = false;
        if( createRect != new Rect() )
            b = true;
        // A full pass runs only once, but area passes always run.
        if( isCreateEnd && !b )
            return;

        if( b )
        {
            Debug.Log( "LevelCreateUnit_Rect" );
        }
        else
        {
            Debug.Log( "LevelCreateUnit" );
        }

        // With no records the level is marked as fully created.
        if( ld.puda == null || ld.puda.pudArray == null )
        {
            isCreateEnd = true;
            return;
        }
        PlaceUnitData[] pud = ld.puda.pudArray;
        for( int i = 0; i < pud.Length; i++ )
        {
            if( pud[i].isCreateEnd )
                continue;
            Unit u = null;
            if (b)
            {
                // The record's bounds are pos plus or minus half of GetWorldSize, and touching
                // edges count as overlap. For example, pos (10,0) with size (4,2) gives left 8,
                // right 12, down -1 and up 1; a rect with xMax 9 spawns it, and one with xMax 7
                // does not. Records carrying SK_CreateUnitArea always spawn.
                Vector2 pos = pud[i].pos.ToVector2();
                Vector2 size = pud[i].GetWorldSize();
                float up = pos.y + size.y * 0.5f;
                float down = pos.y - size.y * 0.5f;
                float left = pos.x - size.x * 0.5f;
                float right = pos.x + size.x * 0.5f;
                if( pud[i].ContainsSkill( typeof( SK_CreateUnitArea ) ) || (!(up < createRect.yMin || down > createRect.yMax || left > createRect.xMax || right < createRect.xMin)) )
                {
                    u = CreateUnit( pud[i] );
                }
            }
            else
            {
                u = CreateUnit(pud[i]);
            }
        }

        // An area pass leaves isCreateEnd false, so a later full pass still creates the remaining
        // records.
        if( !b )
            isCreateEnd = true;
    }

    /// <summary>
    /// If the unit points at a Unit, the first skill implementing IPointing receives that target;
    /// when there is no such skill, the unit is parented to the target.
    /// </summary>
    void SetPointing(Unit unit)
    {
        if (unit.pointer != null)
        {
            if (unit.Pointer is Unit)
            {
                Unit u = (Unit)unit.Pointer;
                // Unity's object truth test skips a target that has been destroyed.
                if (u)
                {
                    Skill[] ss = unit.GetAllSkill();
                    IPointing ip = null;
                    for (int i = 0; i < ss.Length; i++)
                    {
                        if (typeof(IPointing).IsAssignableFrom(ss[i].GetType()))
                        {
                            ip = (IPointing)ss[i];
                            ip.OnPointing(u);
                            break;
                        }
                    }
                    if (ip == null)
                    {
                        unit.SetParent(u);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the pointing setup to every unit known to UnitManager, not only this level's units.
    /// </summary>
    void SetPointing()
    {
        List<Unit> units = UnitManager.GetInstance().UnitList;
        for (int i = 0; i < units.Count; i++)
        {
            SetPointing(units[i]);
        }
    }

    /// <summary>
    /// Each place unit is reported to PlaceUnitManager before the list is cleared and the
    /// GameObject is destroyed.
    /// </summary>
    public void Delete()
    {
        for( int i = 0; i < puList.Count; i++ )
        {
            PlaceUnitManager.OnDeletePlaceUnit( puList[i] );
        }
        puList.Clear();
        Destroy( this.gameObject );
    }

    public Vector2 GetLevelDataSize()
    {
        return ld.GetSize();
    }
    /// <summary>
    /// Converts grid units to world units: a data size of (10,6) with a grid of (2,2) gives
    /// (20,12).
    /// </summary>
    public Vector2 GetSize()
    {
        return new Vector2( ld.GetSize().x * GridData.InitGridSize.x, ld.GetSize().y * GridData.InitGridSize.y);
    }
    public Vector2 GetCenter()
    {
        // The centre is shifted back by half a grid cell: a data centre of (5,3) with a (1,1) grid
        // gives (4.5,2.5).
        return new Vector2( ld.GetCenter().x * GridData.InitGridSize.x, ld.GetCenter().y * GridData.InitGridSize.y ) - GridData.InitGridSize * 0.5f;
    }

    /// <summary>
    /// Reused on each call; Rect is a struct, so callers receive a copy.
    /// </summary>
    Rect r = new Rect();
    public Rect GetRect()
    {
        r.size = GetSize();
        r.position = GetCenter();
        // Setting center after position re-centres the rect on the origin, so a size of (20,12)
        // gives xMin -10 and yMin -6.
        r.center = new Vector2( 0, 0 );
        return r;
    }

    void Awake()
    {
        // Subscribing here and unsubscribing in OnDestroy keeps puList matched to this level's
        // place units for the component's lifetime.
        PlaceUnitManager.E_OnCreatePlaceUnit += OnCreatePlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit += OnDeletePlaceUnit;
    }
    void OnDestroy()
    {
        PlaceUnitManager.E_OnCreatePlaceUnit -= OnCreatePlaceUnit;
        PlaceUnitManager.E_OnDeletePlaceUnit -= OnDeletePlaceUnit;
        unitList.Clear();
        unitList = null;
    }
    void OnCreatePlaceUnit(PlaceUnit pu)
    {
        if( pu.GetLevel() == this )
        {
            puList.Add( pu );
        }
    }
    void OnDeletePlaceUnit(PlaceUnit pu)
    {
        if( pu.GetLevel() == this )
        {
            puList.Remove( pu );
        }
    }

    public void SetName(string name)
    {
        // Renames the GameObject as well as the data, then reports the data change to
        // EventManager.
        this.name = name;
        ld.name = name;
        EventManager.OnUpdateData(ld);
    }

    public PlaceUnit GetPlaceUnit(UnitData ud)
    {
        for( int i = 0; i < puList.Count; i++ )
        {
            // Matches the UnitData by reference.
            if( puList[i].UD == ud )
            {
                return puList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The most recently requested visibility, which CloseLevel checks before hiding the
    /// GameObject.
    /// </summary>
    bool activeSelf = false;

    public void SetActive(bool be)
    {
        // Hiding waits one frame with at most one timer pending; a SetActive(true) in between
        // makes CloseLevel leave the object active.
        if( !be )
        {
            activeSelf = false;
            if( closeLevelTimer==null )
            {
                closeLevelTimer = Timer.Create_DelayFrame( CloseLevel );
            }
        }
        else
        {
            activeSelf = true;
            this.gameObject.SetActive( be );
            // Showing is immediate, and if creation is unfinished one delayed pass is scheduled:
            // CreateUnit_ in a game scene, CreateUnit elsewhere.
            if( !isCreateEnd )
            {
                if( createUnitTimer == null )
                {
                    if( Scene.IsGameScene )
                    {
                        createUnitTimer = Timer.Create_DelayFrame( CreateUnit_ );
                    }
                    else
                    {
                        createUnitTimer = Timer.Create_DelayFrame( CreateUnit );
                    }
                }
            }
        }
    }

    Timer closeLevelTimer = null;
    void CloseLevel()
    {
        // Cleared first so that the next SetActive(false) can schedule a new timer.
        closeLevelTimer = null;
        if( !activeSelf )
        {
            this.gameObject.SetActive( false );
        }
    }
}
