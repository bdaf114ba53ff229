/*
 * Runs one scene object's whole life: creation, per-frame updates, timed movement and scaling,
 * sprite size and pivot, death and revival, pause, and skills driven by input. Create builds a
 * GameObject and picks the component class from the data's unitType. It then applies placement
 * data, wires the sprite, collider and animation through SetUnitData, registers with UnitManager
 * and sets up skills. Each frame, Update runs the timer, the death fade and the active-state sync,
 * while UMFixedUpdate steps the timed move and scale in UpdateBehavior. A list of states (Death,
 * Pause) sets canControl and canUseSkill through UpdateState. Those two flags gate the update
 * events, axis input and skill calls that OnPlayerInput sends to matching skills.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Unit : MonoBehaviour
{
    /// <summary>
    /// Backing list for the unit's states; the StateList property creates it on first access.
    /// </summary>
    protected List<UnitState> stateList;

    protected List<UnitState> StateList
    {
        get
        {
            if (stateList == null)
            {
                stateList = new List<UnitState>();
            }
            return stateList;
        }
    }

    /// <summary>
    /// Create sets this from the placement data's ID when there is one, otherwise from the
    /// GameObject's instance ID as a string; archive lookups are keyed by it.
    /// </summary>
    public string ID;

    /// <summary>
    /// Resolves the stored VarData through Get(false) on every read, and yields null while no
    /// VarData is assigned.
    /// </summary>
    public object Pointer {
    get
        {
            if (pointer != null)
            {
                return pointer.Get(false);
            }
            return null;
        }
         }

    public VarData pointer;

    /// <summary>
    /// Sprite, collider and animation parts. SetUnitData finds or creates the first two, and
    /// SetUnitAnimation the third; most wrappers below check them and return a neutral value when
    /// one is absent.
    /// </summary>
    public UnitCollider uc;
    public UnitSprite us;
    public UnitAnimation ua;
    protected Level level;
    /// <summary>
    /// Set by UseSkillStart and UseSkill, cleared by UseSkillEnd; Kill uses it to end a skill that
    /// is still held when the unit dies.
    /// </summary>
    protected Skill currentUseSkill;

    public delegate void D_AxisMotion(Vector2 axis);
    public delegate void D_Update();
    /// <summary>
    /// E_AxisMotion gets the real axis only while canControl is true and a zero vector otherwise;
    /// E_AxisMotion_IgnoreCondition always gets the raw axis first.
    /// </summary>
    public event D_AxisMotion E_AxisMotion;
    public event D_AxisMotion E_AxisMotion_IgnoreCondition;
    /// <summary>
    /// E_Update and E_LateUpdate fire only while canControl is true; E_FixedUpdate and
    /// E_LateFixedUpdate are raised from UMFixedUpdate and UMLateFixedUpdate without that check.
    /// </summary>
    public event D_Update E_Update;
    public event D_Update E_FixedUpdate;
    public event D_Update E_LateFixedUpdate;
    public event D_Update E_LateUpdate;
    private bool isPlayerUnit;
    /// <summary>
    /// Set to true by TCreate, so it marks units made through the trigger-facing creation call.
    /// </summary>
    public bool isTriggerCreator;

    /// <summary>
    /// Only a change from false to true registers the unit with UnitManager, so repeated true
    /// assignments do not register it again; AutoDelete also refuses to delete player units.
    /// </summary>
    public bool IsPlayerUnit
    {
        get { return isPlayerUnit; }
        set
        {
            if (value && !isPlayerUnit) UnitManager.GetInstance().AddPlayerUnit(this);
            isPlayerUnit = value;
            UD.AddTargetType("Player");
        }
    }

    [FunctionInfoAttribute(Name = "是玩家单位", Text = "·是玩家单位", Type = "R")]
    public bool TIsPlayerUnit()
    {
        return IsPlayerUnit;
    }
    [FunctionInfoAttribute(Name = "是边界墙", Text = "·是边界墙", Type = "R")]
    public bool TIsLevelWall()
    {
        // Asks TargetTypeManager whether the unit data's target type string matches "Wall".
        return TargetTypeManager.Detection(UD.targetType, "Wall");
    }

    [SerializeField]
    protected UnitData ud;
    public UnitData UD{
        get { return ud; }
        set { ud = value; }
    }

    [FunctionInfoAttribute(Name = "单位数据", Text = "·的单位数据", Type = "R")]
    public UnitData GetUnitData() {
        return UD;
    }

    /// <summary>
    /// World position with z dropped; there is no setter, so positions are written through SetPos.
    /// </summary>
    public Vector2 Pos2D
    {
        //setter=SetPos
        get { return transform.position;}
    }

    public Vector2 Pos2D_Local
    {
        get { return transform.localPosition; }
    }



    /// <summary>
    /// The setter stores the level without reparenting, unlike SetLevel; Start parents the unit
    /// under this level only if it has no parent by then.
    /// </summary>
    public Level Level
    {
        set { level = value; }
        get { return level; }
    }

    #region 通用
    /// <summary>
    /// 设置物体的标签,可以用于碰撞等
    /// </summary>
    public void SetTag(string tag)
    {
        // GetComponentsInChildren without includeInactive returns the root and active descendants
        // only, so inactive children keep their old tag.
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i].tag = tag;
        }
    }
    /// <summary>
    /// 获取物体的标签
    /// </summary>
    public string GetTag()
    {
        return gameObject.tag;
    }

    /// <summary>
    /// 设置单位类型
    /// </summary>
    public void SetUnitType(string type)
    {
        // Does nothing while no unit data is assigned; the getters below return null in the same
        // case.
        if (UD != null)
        {
            ud.unitType = type;
        }
    }

    /// <summary>
    /// 获取单位类型
    /// </summary>
    public string GetUnitType()
    {
        if (UD == null)
        {
            return null;
        }
        return ud.unitType;
    }

    public string GetTargetType()
    {
        if (UD == null)
        {
            return null;
        }
        return ud.targetType;
    }

    [FunctionInfoAttribute(Name = "单位数据类型比较", Text = "·的数据类型··", Type = "R")]
    public bool UnitDataComparison(ComparisonOperator2 co2,UnitData ud)
    {
        // co2.Get turns the id equality into the result of the chosen operator, so "!=" returns
        // true for different ids.
        return co2.Get(GetUnitData().id == ud.id);
    }

    [FunctionInfoAttribute(Name = "单位目标类型比较", Text = "·的目标类型··", Type = "R")]
    public bool UnitTypeComparison(ComparisonOperator2 co2, string type)
    {
        // True only for "==" with a match or "!=" without one; any other operator string gives
        // false. Example: a target type that matches "Enemy", compared with "!=" and "Enemy",
        // gives false.
        if (TargetTypeManager.Detection(UD.targetType, type) && co2.value == "==" || !TargetTypeManager.Detection(UD.targetType, type) && co2.value == "!=")
        {
            return true;
        }
        return false;
    }


    [FunctionInfoAttribute(Name = "单位比较", Text = "···", Type = "R")]
    public bool UnitComparison(ComparisonOperator2 co2, Unit targetUnit)
    {
        // Same operator rule as UnitTypeComparison, applied to the identity of the two unit
        // components.
        if (this == targetUnit && co2.value == "==" || this != targetUnit && co2.value == "!=")
        {
            return true;
        }
        return false;
    }



    [FunctionInfoAttribute(Name = "创建", Text = "创建一个·在·")]
    public static Unit TCreate(UnitData ud, Vector2 pos)
    {
        // Marks the unit as trigger-created after the ordinary Create with default parameters.
        Unit unit=Create(ud, pos);
        unit.isTriggerCreator = true;
        return unit;
    }


    [FunctionInfoAttribute(Name = "删除", Text = "删除·")]
    public void Delete()
    {
        // Unity's overloaded == reports a destroyed object as null, so a Delete that arrives after
        // destruction, for example from Delete_I's timer, returns quietly.
        if (this == null)
        {
            return;
        }

        Delete_();

    }

    private void Delete_()
    {

        // Both events fire while the unit is still whole; the collider is then switched off so
        // nothing collides with it before Destroy, which Unity defers to the end of the frame,
        // takes effect.
        RunUnitEvnet(UnitEvent.Delete);
        RunUnitEvnet(UnitEvent.DeathOrDelete);
        SetCollisionEnabled(false);
        GameObject.Destroy(this.gameObject);
    }


    void OnDestroy()
    {
        // Runs on every destruction path, not only Delete, so the manager's unit list is always
        // updated and the variable dictionary released.
        UnitManager.GetInstance().RemoveUnit(this);
        if (varDataDic != null)
        {
            varDataDic.Clear();
            varDataDic = null;
        }
    }

    Dictionary<string, object> varDataDic;
    /// <summary>
    /// Created lazily; after OnDestroy sets the field to null a later read creates an empty
    /// dictionary again.
    /// </summary>
    public Dictionary<string, object> VarDataDic
    {
        get
        {
            if (varDataDic == null)
            {
                varDataDic = new Dictionary<string, object>();
            }

            return varDataDic;
        }
    }

    [FunctionInfoAttribute(Name = "删除(指定时间)", Text = "删除·，在·秒后")]
    public void Delete_I(float time)
    {
        // Timer calls Delete after the given number of seconds; Delete's destroyed check covers
        // the unit vanishing in the meantime.
        Timer.Create(new Data.D_Void(Delete), time);
    }

    bool activeSelf = true;

    [FunctionInfoAttribute(Name = "设置显示状态", Text = "设置·的显示状态为·")]
    public void SetActive(bool be)
    {

        // activeSelf holds the wanted state. SetActive(false) pauses the unit but leaves the
        // GameObject active, and Update deactivates it on the next frame, so Pause runs while the
        // colliders and skills still exist. SetActive(true) activates the GameObject at once,
        // because an inactive object receives no Update to do it later.
        activeSelf = be;

        if (be == false)
        {
            Pause();
        }
        else
        {
            UnPause();
        }

        if (be == true)
        {
            gameObject.SetActive(be);
        }

    }

    [FunctionInfoAttribute(Name = "是显示的", Text = "·是显示的")]
    public bool GetActive()
    {
        // Reads the GameObject itself, so just after SetActive(false) this can still return true
        // until the unit's next Update.
        return gameObject.activeSelf;
    }

    [FunctionInfoAttribute(Name = "设置精灵图片", Text = "设置·的精灵图片为·，是否保持当前大小·")]
    public void SetSprite(Sprite sp,bool holdSize=true)
    {
        // Without a sprite component the call is ignored.
        if (!us)
        {
            return;
        }
        us.SetSprite(sp);
        // holdSize re-applies the current size so the new image fills the same area; otherwise the
        // size comes from the sprite and the sprite part's initial size through
        // Tool.GetSpriteSize.
        if (holdSize)
        {
            us.SetSpriteSize(us.GetSpriteSize());
        }
        else
        {
            us.SetSpriteSize(Tool.GetSpriteSize(sp, us.initSpriteSize));
        }
        
        // Recomputes the sprite child's pivot offset for the new size while the root keeps its
        // position.
        UpdatePivot(true);
    }

    [FunctionInfoAttribute(Name = "设置精灵图片(ID)", Text = "设置·的精灵图片为·，是否保持当前大小·")]
    public void SetSprite_ID(string id, bool holdSize = true)
    {
        // The looked-up sprite is passed on even when the lookup finds nothing.
        Sprite sp = SpriteManager.GetSprite(id,false);
        SetSprite(sp, holdSize);
    }

    [Info(Name = "精灵图片", Text = "·的精灵图片")]
    public Sprite GetSprite()
    {
        if (!us)
        {
            return null;
        }
        return us.sr.sprite;
    }

    [FunctionInfoAttribute(Name = "设置精灵图片显示类型", Text = "设置·的精灵图片显示类型为·")]
    public void SetSpriteDrawMode(SpriteDrawMode sdm)
    {
        if (us)
        {
            us.SetSpriteDrawMode(sdm);
        }
    }

    [FunctionInfoAttribute(Name = "精灵图片显示类型", Text = "·的精灵图片显示类型")]
    public SpriteDrawMode GetSpriteDrawMode()
    {
        if (us)
        {
            return us.GetSpriteDrawMode();
        }
        // Falls back to Simple when there is no sprite component.
        return SpriteDrawMode.Simple;
    }

    [FunctionInfoAttribute(Name = "设置所在关卡", Text = "设置·的所在关卡为·")]
    public void SetLevel(Level level)
    {
        // Unlike the Level setter this also reparents the unit under the level's transform; Revive
        // calls it to return the unit to its level.
        this.level = level;
        transform.SetParent(level.transform);
    }

    [FunctionInfoAttribute(Name = "所在关卡", Text = "·的所在关卡", Type = "R")]
    public Level GetLevel() {
        return level;
    }

    #region 档案

    //永久删除单位
    public void PermanentlyDelete()
    {


        // pud is set only in Create for units built from placement data; units created in code
        // skip the archive step and are simply deleted.
        if (pud != null)
        {
            //如果单位是存档单位，就将从存档单位里删除
            GameArchiveData.UnitArchiveData uad = GameData.GetInstance().Gad.GetUnitArchiveData(ID, true);
            // The lookup passes true, so a record exists to receive the deleted flag even if none
            // was stored before.
            uad.isDelete = true;
        }
        Delete_();
    }

    /// <summary>
    /// 不管是放在编辑器的单位还是程序中创建的单位都可以使用此函数
    /// 如果是在编辑器中放置的单位，那么数据会直接保存到游存档数据中
    /// </summary>
    public void AddArchiveData(string key, object obj)
    {
        // Writes through Game.CacheGameArchiveData with creation allowed, while
        // ContainsArchiveData and GetArchiveData read Game.GameArchiveData with creation off.
        GameArchiveData.UnitArchiveData uad = Game.CacheGameArchiveData.GetUnitArchiveData(ID, true);
        uad.Add(key, obj);
    }

    #endregion


    /// <summary>
    /// Per-unit key/value store, created by the first AddValue; the readers treat a missing
    /// dictionary as empty.
    /// </summary>
    Dictionary<string, object> valueDic;
    /// <summary>
    /// 添加一个值，值类型必须是类类型如bool,int,float等，不能是class
    /// </summary>
    public void AddValue(string key, object value)
    {
        if (valueDic == null)
        {
            valueDic = new Dictionary<string, object>();
        }


        // A key that already exists is overwritten rather than raising a duplicate-key error.
        if (valueDic.ContainsKey(key))
        {
            valueDic[key] = value;
        }
        else
        {
            valueDic.Add(key, value);
        }
    }


    public void RemoveValue(string key)
    {
        // Removing a key that is absent, or removing before any value was added, does nothing.
        if (ContainsValue(key) == false)
        {
            return;
        }

        valueDic.Remove(key);
    }


    public bool ContainsValue(string key)
    {
        if (valueDic == null)
        {
            return false;
        }

        return valueDic.ContainsKey(key);

    }


    /// <summary>
    /// 返回值，如果类型不匹配或者值不存在返回null，通常在AddValue或者SetValue是obj如果可以转换为T一般会成功
    /// </summary>
    public T GetValue<T>(string key)
    {
        if (valueDic == null)
        {
            return default(T);
        }
        if (valueDic.ContainsKey(key))
        {
            // The is test checks the boxed runtime type, so a stored int asked for as float
            // returns 0 rather than converting, and a stored null also returns default(T).
            if (valueDic[key] is T)
            {
                return (T)valueDic[key];
            }
            else
            {
                return default(T);
            }

        }
        else
        {
            return default(T);
        }


    }

    public bool ContainsArchiveData(string key)
    {
        // Lookup with creation off, so a query never adds an empty record; a unit with no record
        // reports false.
        GameArchiveData.UnitArchiveData uad = Game.GameArchiveData.GetUnitArchiveData(ID, false);
        if (uad != null)
        {
            return uad.Contains(key);
        }
        return false;
    }

    public T GetArchiveData<T>(string key)
    {
        // Returns default(T) when the unit has no archive record; otherwise the record's own Get
        // decides the result.
        GameArchiveData.UnitArchiveData uad = Game.GameArchiveData.GetUnitArchiveData(ID, false);
        if (uad != null)
        {
            return uad.Get<T>(key);
        }
        return default(T);
    }
    #endregion

    [FunctionInfoAttribute(Name = "单位之间角度", Text = "·与·之间的角度", Type = "R")]
    public float GetTargetUnitIncludedAngle(Unit target)
    {

        Debug.Log(Math.GetVecotrIncludedAngle(target.GetPos(),GetPos()));

        // Passes the target first and this unit second, the same order LookAt_Pos uses to set
        // rotation.
        return Math.GetVecotrIncludedAngle(target.GetPos(), GetPos());
    }

    /// <summary>
    /// 一般适用于自上而下的游戏
    /// </summary>
    [FunctionInfoAttribute(Name = "面向单位", Text = "使·面向·，使用偏移·")]
    public void LookAt(Unit target, float offset = 0)
    {
        LookAt_Pos(target.GetPos(), offset);
    }

    /// <summary>
    /// 一般适用于自上而下的游戏
    /// </summary>
    [FunctionInfoAttribute(Name = "面向坐标", Text = "使·面向·，使用偏移·")]
    public void LookAt_Pos(Vector2 pos, float offset = 0)
    {

        // Keeps the x and y Euler angles and replaces only z with the angle toward pos, plus
        // offset in degrees.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Math.GetVecotrIncludedAngle(pos, GetPos()) + offset);
    }



    /// <summary>
    /// Steps the timed move and the timed scale once per fixed tick; UMFixedUpdate calls it only
    /// while the unit is not dead. Steps use Time.fixedDeltaTime, so each call advances a fixed
    /// amount whatever calls it.
    /// </summary>
    void UpdateBehavior()
    {
        if (isMove&&moveSpeed!=0)
        {
            // Example: moveSpeed 5 with a fixed step of 0.02 seconds moves 0.1 units per call.
            currentMoveDis = moveSpeed * Time.fixedDeltaTime;

            // When less remains than one step, the step shrinks to the remainder; with 0.05 left
            // the unit moves 0.05 and lands exactly on its limit.
            if (maxMoveDis > 0 && currentMoveDis > maxMoveDis)
            {
                currentMoveDis = maxMoveDis;
            }

            if (hasMoveTarget)
            {
                // MoveTowards never overshoots, so the exact equality test succeeds on arrival;
                // target and speed are then cleared and IsMove = false raises MoveEnd.
                SetPos(Vector2.MoveTowards(GetPos(moveMode), moveTarget, currentMoveDis), moveMode);
                if (GetPos(moveMode) == moveTarget)
                {
                    moveTarget = new Vector2(); moveSpeed = 0; hasMoveTarget = false;
                    IsMove = false;
                }
            }
            else
            {
                // moveDirection is normalised by LastsMove_SpeedDir, so the displacement equals
                // the step length.
                SetPos(GetPos(moveMode) + moveDirection * currentMoveDis, moveMode);
            }

            // A positive maxMoveDis is a remaining budget; at max 1 and 0.1 per step the unit
            // stops after ten steps. Zero or less means no limit.
            if (maxMoveDis > 0)
            {
                maxMoveDis -= currentMoveDis;
                if (maxMoveDis <= 0)
                {
                    IsMove = false;
                }
            }


        }

        // scaleSize adds up the offset applied so far and maxScaleSize is the total offset wanted
        // per axis. Its sign decides whether reaching means growing past a positive bound or
        // shrinking past a negative one, and an axis whose bound is 0 is never clamped.
        if (isScale&&scaleSpeed!=Vector2.zero)
        {
            currentScaleSize = scaleSpeed * Time.fixedDeltaTime;
            scaleSize += currentScaleSize;

            if (maxScaleSize != Vector2.zero)
            {
                if (maxScaleSize.x > 0 && scaleSize.x >= maxScaleSize.x ||
                    maxScaleSize.x < 0 && scaleSize.x <= maxScaleSize.x)
                {
                    currentScaleSize.x = scaleSize.x - maxScaleSize.x;
                    scaleSpeed.x = 0;
                    scaleSize.x = maxScaleSize.x;
                }

                if (maxScaleSize.y > 0 && scaleSize.y >= maxScaleSize.y ||
                    maxScaleSize.y < 0 && scaleSize.y <= maxScaleSize.y)
                {
                    currentScaleSize.y = scaleSize.y - maxScaleSize.y;
                    scaleSpeed.y = 0;
                    scaleSize.y = maxScaleSize.y;
                }
            }


            // The per-tick change goes through SetSizeOffset, so SetSize also re-runs
            // UpdatePivot(true) each tick.
            SetSizeOffset(currentScaleSize);
            // Scaling ends only once both axes have had their speed zeroed by reaching their
            // bounds.
            if (scaleSpeed == Vector2.zero)
            {
                IsScale = false;
            }
        }

    }



    #region 移动部分



    bool isMove;
    /// <summary>
    /// The setter raises MoveStart or MoveEnd on every assignment, even when the value is
    /// unchanged, so StopMove on an idle unit still raises MoveEnd.
    /// </summary>
    bool IsMove {
        get { return isMove; }
        set {

            isMove = value;

            if (isMove)
            {
                RunUnitEvnet(UnitEvent.MoveStart);

            }
            else
            {
                RunUnitEvnet(UnitEvent.MoveEnd);
            }
        } }



    [FunctionInfoAttribute(Name = "移动(立即)", Text = "使·移动到·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void Move(Vector2 pos, int mode = 0)
    {
        // Teleports with the two events around it but leaves isMove alone, so a timed move in
        // progress goes on from the new position.
        RunUnitEvnet(UnitEvent.MoveStart);
        SetPos(pos, mode);
        RunUnitEvnet(UnitEvent.MoveEnd);
    }

    [FunctionInfoAttribute(Name = "移动(立即、偏移)", Text = "使·移动到·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void Move_Offset(Vector2 offset , int mode = 0)
    {
        RunUnitEvnet(UnitEvent.MoveStart);
        SetPos(GetPos() + offset, mode);
        RunUnitEvnet(UnitEvent.MoveEnd);
    }

    [FunctionInfoAttribute(Name = "移动(指定时间、位置)", Text = "使·在·秒内移动到·")]
    [VarDataDefaultValue(Index=0,Value=2)]
    public void Move_TimePos(float time, Vector2 pos)
    {

        // A time of 0 is treated as 1 second to avoid dividing by zero. Example: a distance of 10
        // over 2 seconds gives speed 5 for Move_SpeedPos.
        if (time == 0)
        {
            time = 1;
        }       

        Move_SpeedPos(Vector2.Distance(GetPos(moveMode),pos) / time, pos);
    }


    [FunctionInfoAttribute(Name = "移动(指定速度、位置)", Text = "使·以·的速度移动到·")]
    [VarDataDefaultValue(Index = 0, Value = 2)]
    public void Move_SpeedPos(float speed, Vector2 pos)
    {
        // The target is read in moveMode's coordinate space by UpdateBehavior; maxMoveDis is not
        // reset here, so an earlier limit can still stop the move before the target.
        moveTarget = pos;
        hasMoveTarget = true;


        moveSpeed = speed;
        IsMove = true;
    }


    [FunctionInfoAttribute(Name = "持续移动(指定速度、方向)", Text = "使·以·的速度向·方向移动，最大移动距离·", Explain = "最大距离 <=0 表示不会自动停止")]
    [VarDataDefaultValue(Index = 0, Value = 2)]
    public void LastsMove_SpeedDir(float speed, Vector2 pos,float maxDis=0)
    {
        // pos is a point, not a direction: the direction runs from the current position to it. If
        // pos equals the current position, Normalize leaves a zero vector and the unit stays put
        // while IsMove is true.
        moveTarget = new Vector2();
        hasMoveTarget = false;
        maxMoveDis = maxDis;
        moveSpeed = speed;
        moveDirection = pos - GetPos(moveMode);
        moveDirection.Normalize();
        IsMove = true;
    }

    [FunctionInfoAttribute(Name = "持续移动(指定速度、角度)", Text = "使·以·的速度向·角度移动，最大移动距离·", Explain = "最大距离 <=0 表示不会自动停止")]
    [VarDataDefaultValue(Index = 0, Value = 2)]
    public void LastsMove_SpeedAngle(float speed, float angle, float maxDis = 0)
    {
        // Adds the angle's vector to the current position to make a point in that direction, from
        // which LastsMove_SpeedDir recovers the direction.
        LastsMove_SpeedDir(speed, GetPos(moveMode) + Tool.AngleToVector_New(angle), maxDis);
    }



    [FunctionInfoAttribute(Name = "设置移动模式", Text = "设置·的移动模式为·", Explain = "0表示使用世界坐标移动，1表示使用局部坐标移动")]
    public void SetMoveMode(int mode)
    {
        // 0 means world and any other value local for GetPos, but SetPos acts only on 0 and 1.
        moveMode = mode;
    }

    [FunctionInfoAttribute(Name = "设置最大移动距离", Text = "设置·的最大移动距离·")]
    public void SetMaxMoveDis(float maxDis)
    {
        this.maxMoveDis = maxDis;
    }

    [FunctionInfoAttribute(Name = "最大移动距离", Text = "·的最大移动距离")]
    public float GetMaxMoveDis()
    {
        return maxMoveDis;
    }

    [FunctionInfoAttribute(Name = "设置移动速度", Text = "设置·的移动速度为·")]
    public void SetMoveSpeed(float speed)
    {
        this.moveSpeed = speed;
    }


    [FunctionInfoAttribute(Name = "移动速度", Text = "·的移动速度")]
    public float GetMoveSpeed()
    {
        return moveSpeed;
    }

    [FunctionInfoAttribute(Name = "停止移动", Text = "使·停止移动")]
    public void StopMove()
    {
        // Only clears the flag and raises MoveEnd; speed, target, direction and the remaining
        // distance stay as they were.
        IsMove = false;
    }


    [FunctionInfoAttribute(Name = "在移动中", Text = "·在移动中", Type = "R")]
    public bool TIsMove()
    {
        return IsMove;
    }



    /// <summary>
    /// Length of the most recent step, after capping by maxMoveDis.
    /// </summary>
    float currentMoveDis;
    Vector2 moveTarget;
    bool hasMoveTarget;

    Vector2 moveDirection;

    float moveSpeed;
    /// <summary>
    /// 如果移动距离小于等于0表示不会自动停止
    /// </summary>
    float maxMoveDis;
    int moveMode;


    /// <summary>
    /// Static, so it is shared by all units: each SetPos call on any unit overwrites it with that
    /// call's displacement.
    /// </summary>
    [FunctionInfoAttribute(Name = "最后移动的坐标")]
    public static Vector2 lastMovePos;

    #endregion


    #region 缩放部分

    bool isScale;

    /// <summary>
    /// Like IsMove, every assignment raises ScaleStart or ScaleEnd, even when the value is
    /// unchanged.
    /// </summary>
    bool IsScale {
        get { return isScale; }
        set {
            isScale = value;
            if (isScale)
            {
                RunUnitEvnet(UnitEvent.ScaleStart);
            }
            else
            {
                RunUnitEvnet(UnitEvent.ScaleEnd);
            }
        }
    }

    [FunctionInfoAttribute(Name = "缩放(立即、固定大小)", Text = "使·缩放到·大小")]
    public void Scale(Vector2 size)
    {
        // Instant resize with no ScaleStart or ScaleEnd events.
        SetSize(size);
    }


    [FunctionInfoAttribute(Name = "缩放(指定时间、固定大小)", Text = "使·在·秒内缩放到·大小")]
    [VarDataDefaultValue(Index = 0, Value = 2)]
    public void Scale_TimeSize(float time, Vector2 size)
    {
        // Turns the absolute target into an offset from the current rotated size; current (2,2)
        // and target (4,2) give offset (2,0).
        Scale_TimeOffsetSize(time, size - GetSize());
    }


    [FunctionInfoAttribute(Name = "缩放(指定速度、固定大小)", Text = "使·以·的速度缩放到·大小")]
    public void Scale_SpeedSize(Vector2 speed, Vector2 size)
    {
        // Same conversion to an offset; each speed component must share its offset's sign, or that
        // axis never reaches its bound.
        Scale_SpeedOffsetSize(speed, size - GetSize());
    }

    //偏移
    [FunctionInfoAttribute(Name = "缩放(立即、偏移大小)", Text = "使·缩放偏移·大小")]
    public void Scale_Offset(Vector2 size)
    {
        SetSizeOffset(size);
    }

    [FunctionInfoAttribute(Name = "缩放(指定时间、偏移大小)", Text = "使·在·秒内缩放偏移·大小")]
    [VarDataDefaultValue(Index = 0, Value = 2)]
    public void Scale_TimeOffsetSize(float time, Vector2 offsetSize)
    {
        // A time of 0 becomes 1 second. Offset (2,0) over 2 seconds gives speed (1,0), which is
        // 0.02 per fixed step of 0.02 seconds.
        if (time == 0)
        {
            time = 1;
        }
        Scale_SpeedOffsetSize(new Vector2(offsetSize.x / time, offsetSize.y / time), offsetSize);
    }


    [FunctionInfoAttribute(Name = "缩放(指定速度、偏移大小)", Text = "使·以·的速度缩放偏移·大小")]
    public void Scale_SpeedOffsetSize(Vector2 speed, Vector2 offsetSize)
    {
        scaleSpeed = speed;
        SetScaleSpeed(speed);
        // The progress is reset to zero so the bound is measured from this call, and maxScaleSize
        // holds the requested offset.
        scaleSize = Vector2.zero;
        maxScaleSize = offsetSize;
        IsScale = true;
    }

    [FunctionInfoAttribute(Name = "设置缩放速度", Text = "设置·的缩放速度为·")]
    public void SetScaleSpeed(Vector2 speed)
    {
        // Setting both components to zero freezes scaling without raising ScaleEnd, because
        // UpdateBehavior skips the scale block while the speed is zero.
        scaleSpeed = speed;
    }

    [FunctionInfoAttribute(Name = "缩放速度", Text = "·的缩放速度")]
    public Vector2 GetScaleSpeed()
    {
        return scaleSpeed;
    }

    [FunctionInfoAttribute(Name = "设置最大缩放大小", Text = "设置·的最大缩放大小为·")]
    public void SetScaleSize(Vector2 size)
    {
        // Overwrites the accumulated offset that UpdateBehavior compares with maxScaleSize, so it
        // moves the progress toward or away from the bound.
        scaleSize = size;
    }

    [FunctionInfoAttribute(Name = "最大缩放大小", Text = "·的最大缩放大小")]
    public Vector2 GetScaleSize()
    {
        return scaleSize;
    }

    [FunctionInfoAttribute(Name = "停止缩放", Text = "使·停止缩放")]
    public void StopScale()
    {
        IsScale = false;
    }


    [FunctionInfoAttribute(Name = "在缩放中", Text = "·在缩放中", Type = "R")]
    public bool TIsScale()
    {
        return IsScale;
    }



    Vector2 scaleSpeed;

    Vector2 scaleSize;
    /// <summary>
    /// 绝对
    /// </summary>
    Vector2 maxScaleSize;
    Vector2 currentScaleSize;

    #endregion

    #region  方向部分

    /// <summary>
    /// Facing angle at zero rotation, overwritten from unit data by SetUnitData; GetDirection
    /// builds the facing vector from it.
    /// </summary>
    float defDirectionAngle=0;

    [FunctionInfoAttribute(Name = "设置默认方向角度", Text = "设置·的默认方向角度为·")]
    public void SetDefDirectionAngle(float angle)
    {
        defDirectionAngle = angle;
    }

    [FunctionInfoAttribute(Name = "默认方向角度", Text = "·的默认方向角度")]
    public float GetDefDirectionAngle()
    {
        return defDirectionAngle;
    }

    [FunctionInfoAttribute(Name = "单位方向", Text = "·的方向", Type = "R")]
    public Vector2 GetDirection()
    {

        // Dividing each axis by the absolute local scale cancels the scaling that TransformVector
        // applies, so only rotation and the sign of a flip change the result. Example: at scale
        // (-2,1) the x part is halved, then TransformVector doubles it and reverses its sign.
        Vector2 v = Tool.AngleToVector_New(defDirectionAngle);
        if (transform.localScale != Vector3.one)
        {
            if (transform.localScale.x != 0)
            {
                v.x /= Mathf.Abs(transform.localScale.x);
            }
            if (transform.localScale.y != 0)
            {
                v.y /= Mathf.Abs(transform.localScale.y);
            }
        }
        return transform.TransformVector(v);
    }



    #endregion




    /// <summary>
    /// 返回以中心点与大小为准的矩形
    /// </summary>
    public Rect GetRect()
    {
        // Axis-aligned box of the rotated absolute size around the position; position (3,1) and
        // size (2,4) give corners (2,-1) and (4,3). The shared rect is cleared first, and a unit
        // without a sprite gets an empty rect.
        if (us)
        {
            r.center = Vector2.zero;
            r.size = Vector2.zero;
            r.min = GetPos() - GetSize() * 0.5f;
            r.max = GetPos() + GetSize() * 0.5f;
            return r;
        }
        return new Rect();
    }

   


    /// <summary>
    /// 根据单位数据创建一个物体单位
    /// </summary>
    /// <param name="ud">单位数据</param>
    public static Unit Create(UnitData ud)
    {
        // Uses Data.NullVector2 as the position.
        return Create(ud, Data.NullVector2);
    }

    /// <summary>
    /// 创建一个单位，但是比起上面那个会从资源中找到单位数据
    /// </summary>
    /// <param name="type">单位类型</param>
    public static Unit Create(string type)
    {

        return Create(type, Data.NullVector2);

    }


    public static Unit Create(string type, Vector3 pos, CreateParameter cp = null)
    {
        // Finds the unit data by type name in GameData; if none is found, the main Create logs an
        // error and builds the unit from empty data.
        return Create(GameData.GetInstance().uda.GetUnitData(type), pos, cp);
    }

    /// <summary>
    /// Options for Create. Level falls back to LevelManager.CurrentLevel when it is read, not when
    /// the object is made, so an unset level follows whichever level is current at creation.
    /// </summary>
    public class CreateParameter
    {
        public bool copyUnitData;

        public PlaceUnitData pud;

        private Level level;
        public Level Level{
            get {
                if (level == null)
                {
                    return LevelManager.CurrentLevel;
                }
                return level;
            }
            set {
                level = value; }
        }


        public bool createSkill=true;



        
    }

    /// <summary>
    /// Default options used whenever a caller passes null; the one instance is shared, so changing
    /// its fields would affect every later default creation.
    /// </summary>
    static CreateParameter cp = new CreateParameter();

    public static Unit Create(UnitData ud, Vector3 pos,CreateParameter cp=null)
    {
        ProfilerSample.BeginSample("UnitCreate");
        // Null data is logged and replaced with a fresh UnitData so that creation still finishes.
        if (ud == null)
        {
            Debug.LogError("使用了空的单位数据");
            ud = new UnitData();
        }
        GameObject newUnitGo = new GameObject("Unit");
        if (cp == null)
        {
            cp = Unit.cp;
        }
        Unit newUnit;
        // Chooses the component from unitType codes, compared case-sensitively: MU/PU give a
        // physics unit, MUS/PUS a kinematic one, MUL/PUL one with all rigidbody constraints
        // frozen, RU/CU a character unit, and anything else a plain Unit.
        if (newUnitGo.GetComponent<Unit>())
        {
            newUnit = newUnitGo.GetComponent<Unit>();
        }
        else if (ud.unitType == "MU" || ud.unitType == "PU")
        { newUnit = newUnitGo.AddComponent<PhysicsUnit>(); }
        else if (ud.unitType == "MUS" || ud.unitType == "PUS")
        {
            newUnit = newUnitGo.AddComponent<PhysicsUnit>();
            ((PhysicsUnit)newUnit).r2d.isKinematic = true;
        }
        else if (ud.unitType == "MUL" || ud.unitType == "PUL")
        {
            newUnit = newUnitGo.AddComponent<PhysicsUnit>();
            ((PhysicsUnit)newUnit).r2d.constraints = RigidbodyConstraints2D.FreezeAll;

        }
        else if (ud.unitType == "RU" || ud.unitType == "CU")
        {
            newUnit = newUnitGo.AddComponent<CharacterUnit>();
        }
        else
        {
            newUnit = newUnitGo.AddComponent<Unit>();
        }

        // Only the reference is stored here; Start does the parenting, and only if nothing has
        // parented the unit by then.
        newUnit.level = cp.Level;

        // The new object has no parent yet, so this local position is also its world position.
        newUnitGo.transform.localPosition=pos;
        // Units from placement data take its ID, pointer, flips and rotation; flips change the
        // local scale before SetUnitData sets up the sprite.
        if (cp.pud != null)
        {
            newUnit.pud = cp.pud;
            newUnit.ID = cp.pud.ID;
            newUnit.pointer = cp.pud.pointer;
            newUnit.SetFlipX(cp.pud.flipX);
            newUnit.SetFlipY(cp.pud.flipY);
            newUnit.transform.eulerAngles = cp.pud.rotate.ToVector3();
        }
        else
        {
            newUnit.ID = newUnitGo.GetInstanceID().ToString();
        }



        // Either branch passes the data through Tool.CopyOjbect once: here before SetUnitData(ud,
        // false), or inside SetUnitData's default copy.
        if (cp.copyUnitData)
        {
            //生成数据才去拷贝，因为方便多放置多个单位
            ud =(UnitData)Tool.CopyOjbect(ud);
            newUnit.SetUnitData(ud, false);
        }
        else
        {
            newUnit.SetUnitData(ud);
        }
       

        //为了方便控制这里需要重新获取一下拷贝后的单位数据
        ud = newUnit.ud;


        // Registration and the last-created records come before OnCreateEnd, and skills are built
        // after it, so overrides of OnCreateEnd see full data but no skills yet.
        UnitManager.GetInstance().AddUnit(newUnit);

        ReturnFunctionManager.lastCreatedUnit = newUnit;
        newUnit.OnCreateEnd();

        if (cp.createSkill)
        {
            newUnit.InitSkill();
        }
        lastCreatedUnit = newUnit;
        ProfilerSample.EndSample();
        
        // This is the component assigned to newUnit above.
        return newUnitGo.GetComponent<Unit>();
    }




    #region 每次开启时

    /// <summary>
    /// Unity calls Awake inside AddComponent, before Create assigns level, ID or data, so OnAwake
    /// overrides cannot rely on any of them.
    /// </summary>
    private void Awake()
    {

        OnAwake();
    }

    void OnEnable()
    {

        // UnitManager's active list follows the component's enabled and active state through these
        // two callbacks.
        UnitManager.GetInstance().AddActiveUnit(this);
    }
    void OnDisable()
    {

        UnitManager.GetInstance().RemoveActiveUnit(this);
    }

    #endregion



    void Update()
    {
        // Time.deltaTime is real frame time, so the timer counts only while Update runs, which
        // needs an active object and an enabled component.
        if (openTimer)
        {
            timerTime += Time.deltaTime;
        }
        // The fade runs only after SetDeathVanishTime has set the progress to 1 and while the
        // duration is positive.
        if (deathVanishTime_ > 0 && deathVanishTime > 0)
        {
            if (ContainsState(UnitStateType.Death))
            {
                // Progress falls from 1 to 0 over deathVanishTime seconds; at 0.25 s and 60 fps
                // each frame removes about 0.067, so the fade takes about 15 frames, with alpha
                // lerped from 0 to the initial alpha.
                deathVanishTime_ -= Time.deltaTime / deathVanishTime;
                if (deathVanishTime_ <= 0)
                {
                    //渐变消失，如果是可删除类型的需要删除
                    if (!AutoDelete())
                    {
                        // Units that may not be deleted, such as player units, are hidden instead.
                        SetActive(false);
                    }

                }
                else
                {
                    if (us != null)
                    {
                        us.SetAlpha(Mathf.Lerp(0, us.GetInitColor().a, deathVanishTime_));
                    }
                }
            }
            else
            {
                // A unit no longer in the Death state (revived) cancels the fade and gets its
                // default alpha back.
                deathVanishTime_ = 0;
                if (us != null)
                {
                    us.SetAlphaToDefault();
                }
            }
        }



        // Applies a deferred SetActive(false) on the next frame; see SetActive.
        if (gameObject.activeSelf != activeSelf)
        {
            gameObject.SetActive(activeSelf);
        }



        // OnUpdate runs even while control is off; only E_Update is gated by canControl.
        OnUpdate();

        ProfilerSample.BeginSample("UnitUpdate");
        if (E_Update != null && canControl)
        {
            E_Update();
        }

        ProfilerSample.EndSample();
    }

    void LateUpdate()
    {
        if (E_LateUpdate != null && canControl)
        {
            E_LateUpdate();
        }
    }

    /// <summary>
    /// Not a Unity message name, so it runs only when something calls it; a dead unit skips
    /// movement, scaling and fixed-update hooks.
    /// </summary>
    public void UMFixedUpdate()
    {
        if (IsDeath())
        {
            return;
        }
        UpdateBehavior();
        OnFixedUpdate();
        if (E_FixedUpdate != null)
        {
            E_FixedUpdate();
        }
    }

    /// <summary>
    /// Unlike UMFixedUpdate this has no death check.
    /// </summary>
    public void UMLateFixedUpdate()
    {

        OnLateFixedUpdate();
        if (E_LateFixedUpdate != null)
        {
            E_LateFixedUpdate();
        }
    }





    // Use this for initialization
    void Start()
    {

        // Parents under the stored level only when nothing else has parented the unit; the Init
        // event fires after the OnStart hook.
        if (level && transform.parent == null)
        {
            transform.SetParent(level.transform);
        }

        OnStart();

        RunUnitEvnet(UnitEvent.Init);//X
    }



    public void SetLayer(string layer)
    {
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            // LayerMask.NameToLayer resolves the name once per object; like SetTag, only the root
            // and active descendants are changed.
            transforms[i].gameObject.layer = LayerMask.NameToLayer(layer);
        }
    }

    /// <summary>
    /// Calls SetUnitData with its default copy.
    /// </summary>
    public void TSetUnitData(UnitData ud)
    {
        SetUnitData(ud);
    }

    /// <summary>
    /// Null data is ignored. The data is copied by default, then the sprite, collider, animation,
    /// layer, active state, facing angle, auto-delete flag and pivot are all derived from it.
    /// </summary>
    public void SetUnitData(UnitData ud, bool copy =true)
    {
        if (ud == null)
        {
            return;
        }
        ProfilerSample.BeginSample("SetUnitData");
        if (copy)
        {
        ud = (UnitData)Tool.CopyOjbect(ud);
        }
        this.ud = ud;
        ProfilerSample.BeginSample("US");
        // The sprite is looked up once and reused: an existing child sprite is given the new data,
        // otherwise one is created under this transform.
        if (!us)
        {
            us =GetComponentInChildren<UnitSprite>();
            if (!us)
            {
                //第一次创建单位时会进入
                us = UnitSprite.Create(transform, this);
            }
            else
            {
                //单位从对象池拿出时会进入这里
                us.SetUnitData(ud);
            }
        }
        else
        {
            us.SetUnitData(ud);
        }
        ProfilerSample.EndSample();

        ProfilerSample.BeginSample("UC");
        // The collider is found or added on the sprite's object only the first time, and later
        // calls only re-apply the collider data. Non-default collider data switches off the
        // sprite's automatic collider resizing.
        if (!uc)
        {
            uc =GetComponentInChildren<UnitCollider>();
            if (!uc)
            {
                uc = us.gameObject.AddComponent<UnitCollider>();
            }
            if (!ud.colliderData.IsDefault())
            {

                us.autoUpdateColiderSize = false;
            }
            uc.unit = this;
        }
        uc.Set(ud.colliderData);
        ProfilerSample.EndSample();
        gameObject.name = ud.name;

        if (ud.animationPath != string.Empty)
        {
            //单位动画
            SetUnitAnimation(GameData.GetInstance().ada.GetAnimationData(ud.animationPath));
        }
        else
        {
            SetUnitAnimation(null);
        }

        //设置图层
        SetLayer(ud.Layer);

        // Sets the GameObject directly, bypassing the activeSelf field and Pause.
        gameObject.SetActive(ud.active);

        defDirectionAngle = ud.defDirectionAngle;
        autoDelete = ud.autoDelete;


        // lockPos is false here, so the root shifts to keep the sprite where it was while the
        // pivot changes.
        if (ud.pivot != null)
        {
            SetPivot(ud.pivot.ToVector2(), false);
        }
        ProfilerSample.EndSample();

    }

    [FunctionInfoAttribute(Name = "设置单位颜色", Text = "设置·的颜色为·是否按照比例设置·")]
    public void SetColor(Color color,bool useRatio=false)
    {
        if (us)
        {
            // useRatio sends the colour to SetColorScale; otherwise it is set as is.
            if (useRatio)
            {
                us.SetColorScale(color);
            }
            else
            {
                us.SetColor(color);
            }
        }
    }


    [FunctionInfoAttribute(Name = "获取颜色", Text = "·的颜色", Type = "R")]
    public Color GetColor()
    {
        if (us)
        {
            return us.GetColor();
        }
        return new Color();
    }

    [FunctionInfoAttribute(Name = "设置透明度", Text = "设置·的透明度为·是否按照比例设置·")]
    public void SetAlpha(float a,bool useRatio=false)
    {
        if (us)
        {
            // Only alpha changes; with useRatio the full colour, with the new alpha, goes to
            // SetColorScale.
            Color c = GetColor();
            c.a = a;
            SetColor(c, useRatio);
        }
    }

    [FunctionInfoAttribute(Name = "获取透明度",Text = "获取·的透明度")]
    public float GetAlpha()
    {
        if (us)
        {
            return GetColor().a;
        }
        // 1 (opaque) when there is no sprite part.
        return 1f;
    }

    [FunctionInfoAttribute(Name = "设置单位层级深度", Text = "设置·的层级深度为·")]
    public void SetSortingOrder(int order)
    {
        if (us)
        {
            us.sr.sortingOrder=order;
        }
    }

    [FunctionInfoAttribute(Name = "单位层级深度", Text = "·的层级深度")]
    public int GetSortingOrder()
    {
        if (us)
        {
            return us.sr.sortingOrder;
        }
        return 0;
    }


    [FunctionInfoAttribute(Name = "设置单位深度",Explain = "其实就是设置坐标Z轴", Text = "设置·的深度为·")]
    public void SetDepth(float depth)
    {
        // Changes only the world z, keeping x and y.
        transform.position = new Vector3(transform.position.x,transform.position.y,depth);
    }

    [FunctionInfoAttribute(Name = "获取单位深度", Explain = "其实就是设置坐标Z轴")]
    public float GetDepth()
    {
        return transform.position.z;
    }


    #region 动画部分

    [FunctionInfoAttribute(Name = "设置单位动画", Text = "设置·的动画为·")]
    public void SetUnitAnimation(AnimationData ad)
    {
        // Null data clears an existing animation part and returns. With no part yet, execution
        // continues and UnitAnimation.Create runs even for null data.
        if (ad == null)
        {
            if (ua)
            {
                ua.Clear();
                return;
            }
        }

        if (ua == null)
        {
            ua = UnitAnimation.Create(us, ad);
        }
        else
        {

            ua.SetAnimationData(ad);
        }
    }

    [FunctionInfoAttribute(Name = "添加播放动作", Text = "播放·的·动作")]
    public void AddPlay(string name)
    {
        if (ua)
        {
            ua.AddPlay(name);
        }
    }

    [FunctionInfoAttribute(Name = "结束播放动作", Text = "停止播放·的·动作")]
    public void EndPlay(string name)
    {
        if (ua)
        {
            ua.EndPlay(name);
        }
    }


    [FunctionInfoAttribute(Name = "结束播放动作(当前)", Text = "停止播放·的当前动作")]
    public void EndPlayCurrent()
    {
        if (ua)
        {
            ua.EndPlay();
        }
    }

    [FunctionInfoAttribute(Name = "结束播放所有动作", Text = "停止播放·的所有动作")]
    public void EndPlayAll()
    {
        if (ua)
        {
            ua.EndPlayAll();
        }
    }


    [FunctionInfoAttribute(Name = "当前播放动作", Text = "·的动画")]
    public string GetCurrentPlay()
    {
        // Null when there is no animation part or nothing is playing.
        if (ua != null && ua.currentAnimation != null)
        {
            return ua.currentAnimation.name;
        }
        return null;
    }

    [FunctionInfoAttribute(Name = "单位动画", Text = "·的动画")]
    public AnimationData GetUnitAnimation()
    { 
        if (ua != null)
        {
            return ua.GetAnimationData();
        }
        return null;

    }

    #endregion



    [FunctionInfoAttribute(Name = "碰撞模式是触发器", Text = "·的碰撞模式是触发器", Type = "R")]
    public bool IsTrigger()
    {
        // Needs both the collider wrapper and its Collider2D; otherwise false.
        if (uc && uc.c2d)
        {
            return uc.c2d.isTrigger;
        }
        return false;
    }

    public void SetRigidbodyEnabled(bool be)
    {
        if (pu)
        {
            pu.r2d.simulated=be;
        }
    } 

    [FunctionInfoAttribute(Name = "设置碰撞器状态", Text = "设置·的碰撞器状态为·", Explain = "True为开启碰撞，false为关闭碰撞")]
    public void SetCollisionEnabled(bool be)
    {
        if (uc&&uc.c2d)
        {
            // Delete_, Pause and Revive all use this toggle.
            uc.c2d.enabled = be;
        }
    }

    [FunctionInfoAttribute(Name = "碰撞器状态", Text = "·的碰撞器是激活的", Type = "R")]
    public bool GetCollisionEnabled()
    {
        if (uc && uc.c2d)
        {
            return uc.c2d.enabled;
        }
        return false;
    }

    [FunctionInfoAttribute(Name = "设置碰撞层级", Text = "设置·的碰撞层级为·", Explain = "设置为 Player 可以实现与玩家角色不碰撞")]
    public void SetCollisionLayer(string layer)
    {
        if (uc)
        {
            // Sets only the collider's object layer, so collision filtering changes without
            // changing the unit's other layers.
            uc.gameObject.layer = LayerMask.NameToLayer(layer);
        }
    }

    [FunctionInfoAttribute(Name = "碰撞层级", Text = "·的碰撞层级", Type = "R")]
    public string GetCollisionLayer()
    {
        if (uc)
        {
            return LayerMask.LayerToName(uc.gameObject.layer);
        }
        return string.Empty;
    }



    #region 技能部分

    bool initSkillEnd;

    /// <summary>
    /// Builds one skill per entry of the unit data's sads, skipping entries that return null; the
    /// flag makes later calls no-ops, even after skills are cleared.
    /// </summary>
    public void InitSkill()
    {
        if (initSkillEnd)
        {
            return;
        }

        ProfilerSample.BeginSample("InitSkill");
        for (int i = 0; i < ud.sads.Length; i++)
        {
            Skill sk = SkillManager.CreateSkill(this.gameObject, ud.sads[i]);
            if (sk != null)
            {
                AddSkill(sk);
            }
        }
        initSkillEnd = true;
        ProfilerSample.EndSample();
    }

    public void ClearSkill()
    {
        // The update step i--, i++ nets to zero, so each pass removes whatever is at index 0 until
        // the list is empty.
        for (int i = 0; i < skillList.Count; i--,i++)
        {
            RemoveSkill(skillList[i]);
        }
    }

    void StartSkill()
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            // Calls Start on each attached skill in list order.
            skillList[i].Start();
        }
    }

    #endregion







    #region 坐标大小操作









    [FunctionInfoAttribute(Name = "设置坐标", Text = "设置·的坐标为·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPos(Vector2 pos, int mode = 0)
    {
        // Only modes 0 and 1 do anything. The static lastMovePos records the displacement, and z
        // is kept.
        if (mode == 0)
        {
            lastMovePos = pos - ((Vector2)transform.position);
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
        else if (mode == 1)
        {
            lastMovePos = pos - ((Vector2)transform.localPosition);
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
        }

    }


    [FunctionInfoAttribute(Name = "设置X坐标", Text = "设置·的X坐标为·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetXPos(float x, int mode = 0)
    {
        // The y is read from the world position whatever the mode.
        SetPos(new Vector2(x, GetPos().y), mode);
    }

    [FunctionInfoAttribute(Name = "设置Y坐标", Text = "设置·的Y坐标为·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetYPos(float y, int mode = 0)
    {
        SetPos(new Vector2(GetPos().x, y), mode);
    }


    [FunctionInfoAttribute(Name = "设置坐标(指定中心点)", Text = "设置·的坐标为·，使用中心点·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPos_Pivot(Vector2 pos, Vector2 pivot, int mode = 0)
    {
        //这里设置坐标会计算中心点补偿        
        pivot *= -0.5f;
        // The pivot is scaled by -0.5, then UpdatePos adds the unit's own pivot, halves again and
        // multiplies by the full size. Example: pivot (1,0), own pivot zero, size (4,2) shifts the
        // unit by (-1,0) after the move.
        SetPos(pos, mode);
        UpdatePos(pivot);
    }


    [FunctionInfoAttribute(Name = "设置坐标偏移", Text = "设置·的坐标偏移·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPosOffset(Vector2 pos, int mode = 0)
    {
        SetPos(GetPos() + pos, mode);
    }


    [FunctionInfoAttribute(Name = "设置X坐标偏移", Text = "设置·的X坐标偏移·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetXPosOffset(float x, int mode = 0)
    {
        SetPos(GetPos() + new Vector2(x, 0), mode);
    }

    [FunctionInfoAttribute(Name = "设置Y坐标偏移", Text = "设置·的Y坐标偏移·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetYPosOffset(float y, int mode = 0)
    {
        SetPos(GetPos() + new Vector2(0, y), mode);
    }


    [FunctionInfoAttribute(Name = "设置坐标偏移(指定中心点)", Text = "设置·的坐标偏移·，使用中心点·,使用模式·", Explain = "模式：0为世界坐标，1为局部坐标")]
    public void SetPosOffset_Pivot(Vector2 pos, Vector2 pivot, int mode = 0)
    {
        //这里设置坐标会计算中心点补偿        
        SetPos_Pivot(GetPos() + pos, pivot, mode);
    }


    [FunctionInfoAttribute(Name = "单位坐标", Text = "·的坐标，使用模式·", Type = "R")]
    public Vector2 GetPos(int mode = 0)
    {
        // 0 reads world coordinates; any other value reads local ones.
        if (mode == 0)
        {
            return Pos2D;
        }
        else
        {
            return Pos2D_Local;
        }
    }

    [FunctionInfoAttribute(Name = "单位X坐标", Text = "·的X坐标，使用模式·", Type = "R")]
    public float GetXPos(int mode = 0)
    {
        if (mode == 0)
        {
            return Pos2D.x;
        }
        else
        {
            return Pos2D_Local.x;
        }
    }

    [FunctionInfoAttribute(Name = "单位Y坐标", Text = "·的Y坐标，使用模式·", Type = "R")]
    public float GetYPos(int mode = 0)
    {
        if (mode == 0)
        {
            return Pos2D.y;
        }
        else
        {
            return Pos2D_Local.y;
        }
    }


    [FunctionInfoAttribute(Name = "单位坐标(指定中心点)", Text = "·的·坐标,是否计算旋转·，使用模式·", Type = "R")]
    public Vector2 GetPos_Pivot( Vector2 pivot, bool cr = true, int mode = 0)
    {
        // Halving turns a pivot in the -1..1 range into a fraction of the size: size (2,4) with
        // pivot (1,1) gives position plus (1,2), a corner; pivot (0,0) gives the position itself.
        pivot *= 0.5f;
        return GetPos(mode) + GetSize_Scale(pivot, cr);
    }



    [FunctionInfoAttribute(Name = "设置大小", Text = "设置·的大小为·")]
    public void SetSize(Vector2 size)
    {
        // Without a sprite part the call is ignored; otherwise the sprite gets the world size and
        // the pivot offset is recomputed with the root held in place.
        if (us)
        {
            us.SetSpriteWorldSize(size);
            UpdatePivot(true);
        }
    }


    [FunctionInfoAttribute(Name = "设置大小偏移", Text = "设置·的大小偏移·")]
    public void SetSizeOffset(Vector2 offset)
    {
        SetSize(GetSize() + offset);
    }



    [FunctionInfoAttribute(Name = "设置大小(指定中心点)", Text = "设置·的大小为·，使用中心点·")]
    public void SetSize_Pivot(Vector2 size, Vector2 pivot)
    {
        //这里设置大小会计算中心点补偿        
        if (us)
        {
            // Measures the size change and passes it to UpdatePos so the chosen pivot stays fixed.
            // Example: (2,2) to (4,2) with pivot (1,0) and own pivot zero gives delta (2,0), and
            // the root moves +1 in x.
            Vector2 initSize = GetSize();//获取设置之前的大小
            SetSize(size);

            initSize = GetSize() - initSize;

            UpdatePos(pivot, initSize);//如果更改了大小或者中心点需要更新坐标
        }
    }

    //改变绝对偏移
    [FunctionInfoAttribute(Name = "设置大小偏移(指定中心点)", Text = "设置·的大小偏移·，使用中心点·")]
    public void SetSizeOffset_Pivot(Vector2 offset, Vector2 pivot)
    {
        SetSize_Pivot(GetSize() + offset, pivot);
    }

    [FunctionInfoAttribute(Name = "单位大小", Text = "·的大小,是否计算旋转·", Type = "R")]
    public Vector2 GetSize(bool cr = true)
    {
        if (us)
        {



            // With cr, TransformVector applies the root's rotation and scale. Absolute values keep
            // flipped or rotated sizes positive, so callers always get non-negative extents.
            Vector2 size = us.GetWorldSize();
            if (cr)
            {
                size = transform.TransformVector(size);
            }
            size.x = Mathf.Abs(size.x);
            size.y = Mathf.Abs(size.y);
            return size;
        }
        return Vector2.zero;
    }

    [FunctionInfoAttribute(Name = "向量在单位内", Text = "·内包含向量·", Type = "R")]
    public bool ContainsVector (Vector2 v)
    {
        // Uses the axis-aligned rect from GetRect, so a rotated unit is tested against its
        // bounding box.
        return GetRect().Contains(v);
    }  
    
    [FunctionInfoAttribute(Name = "单位在单位内", Text = "·内包含单位·", Type = "R")]
    public bool ContainsUnit (Unit unit)
    {
        // Tests only the other unit's position, not its extent.
        return GetRect().Contains(unit.GetPos());
    }

    [FunctionInfoAttribute(Name = "两个单位处于碰撞状态", Text = "·与·处于碰撞状态", Type = "R")]
    public bool CollisionUnit(Unit unit)
    {
        if (uc == null)
        {
            return false;
        }
        // Delegates to the collider wrapper's record of current contacts; no collider means false.
        return uc.ContainsCollisionUnit(unit);
    }


    [FunctionInfoAttribute(Name = "单位内随机点", Text = "·内的随机点", Type = "R")]
    public Vector2 GetRandomPointInUnit()
    {
        // Uniform point in the axis-aligned box of the rotated size around the position (pivot
        // (0,0) gives the position itself).
        Vector2 pos = GetPos_Pivot(new Vector2(0, 0));
        Vector2 size = GetSize();

        return new Vector2(Random.Range(pos.x - size.x * 0.5f, pos.x + size.x * 0.5f),Random.Range(pos.y - size.y * 0.5f, pos.y + size.y * 0.5f));



    }


    [FunctionInfoAttribute(Name = "单位大小(比例)", Text = "·使用比例·缩放后的大小,是否计算旋转·", Type = "R")]
    public Vector2 GetSize_Scale(Vector2 scale, bool cr = true)
    {
        // Per-axis product with the absolute size, so the sign of scale picks the direction.
        Vector2 size =GetSize(cr);
        return new Vector2(size.x * scale.x, size.y * scale.y);
    }



    [FunctionInfoAttribute(Name = "设置缩放", Text = "设置·的缩放为·")]
    public void SetScale(Vector2 scale)
    {
        transform.localScale = scale;

    }

    [FunctionInfoAttribute(Name = "设置缩放偏移", Text = "设置·的缩放偏移·")]
    public void SetScaleOffset(Vector2 offset)
    {
        transform.localScale += (Vector3)offset;

    }

    [FunctionInfoAttribute(Name = "缩放", Text = "·的缩放")]
    public Vector2 GetScale()
    {
        return transform.localScale;
    }

    public void SetRotate_EulerAngles(Vector2 ea) {
        // The implicit Vector2-to-Vector3 conversion sets the z angle to 0.
        transform.eulerAngles = ea;
    }

    [FunctionInfoAttribute(Name = "设置旋转", Text = "设置·的旋转角度为·")]
    public void SetRotate(float angle)
    {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, angle);
    }

    [FunctionInfoAttribute(Name = "设置旋转(指定中心点)", Text = "设置·的旋转角度为·,使用中心点·")]
    public void SetRotate_Pivot(float angle, Vector2 pivot)
    {
        // RotateAround turns the transform by angle degrees about the world point from
        // GetPos_Pivot, around the z axis, so position changes as well as rotation.
        transform.RotateAround(GetPos_Pivot(pivot,true), new Vector3(0, 0, 1), angle);
    }

    [FunctionInfoAttribute(Name = "设置旋转偏移", Text = "设置·的旋转偏移角度为·")]
    public void SetRotateOffset(float angle)
    {
        // Rotates by angle degrees about z in local space, adding to the current rotation.
        transform.Rotate(new Vector3(0, 0, angle));
    }

    [FunctionInfoAttribute(Name = "设置旋转偏移(指定中心点)", Text = "设置·的旋转偏移角度为·，使用中心点·")]
    public void SetRotateOffset_Pivot(float angle, Vector2 pivot)
    {
        SetRotate_Pivot(GetRotate() + angle, pivot);
    }

    [FunctionInfoAttribute(Name = "旋转角度", Text = "·的旋转角度", Type = "R")]
    public float GetRotate()
    {
        return transform.eulerAngles.z;
    }

    public Vector3 GetRotate_EulerAngles() {
        return transform.eulerAngles;
    }

    [FunctionInfoAttribute(Name = "旋转角度(计算方向)", Text = "·的旋转角度", Type = "R")]
    public float GetRotate_Direction()
    {
        // Converts the scale-corrected facing vector from GetDirection into an angle.
        return Tool.VectorToAngle(Vector2.zero, GetDirection());
    }
    #endregion



    #region 中心点部分
    Rect r;

    /// <summary>
    /// Pivot in the -1..1 range per axis, where (0,0) is the centre and (1,1) a corner; the sprite
    /// child is offset by size times half of it.
    /// </summary>
    Vector2 pivot = Vector2.zero;

    [FunctionInfoAttribute(Name = "设置中心点", Text = "设置·的中心点为·,是否锁定坐标·")]
    public void SetPivot(Vector2 pivot, bool lockPos = false)
    {

        this.pivot = pivot;
        UpdatePivot(lockPos);

    }


    [FunctionInfoAttribute(Name = "中心点", Text = "·的中心点")]
    public Vector2 GetPivot()
    {
        return pivot;
    }

    public void UpdatePivot( bool lockPos = false)
    {
        if (us)
        {
            //移动精灵到实际中心点，并且反向偏移原点
            Vector3 offset = GetSize_Scale(new Vector2(0.5f * pivot.x, 0.5f * pivot.y));
            Vector3 offset2 = us.transform.localPosition + offset;
            us.transform.localPosition = -offset;
            if (!lockPos)
            {
                transform.position += offset2;
            }


        }
    }

    public void UpdatePos(Vector2 pivot)
    {
        // Uses the full current size as the change, unlike SetSize_Pivot, which passes only the
        // size difference.
        UpdatePos(pivot,GetSize());
    }

    //size指的是绝对单位的变化量
    public void UpdatePos(Vector2 pivot,Vector2 size)
    {
        if (us)
        {
            // The requested pivot is added to the unit's stored pivot and halved; with both at
            // (1,0) and a size change of (2,0), the root moves +2 in x.
            pivot += this.pivot;
            pivot *= 0.5f;
            Vector3 offset = new Vector2(size.x  * pivot.x, size.y * pivot.y);
            transform.position += offset;

        }
    }



    #endregion

    #region 翻转部分

    [FunctionInfoAttribute(Name = "设置水平反转", Text = "设置·的水平反转为·")]
    public void SetFlipX(bool value)
    {
        // Flips only when the sign disagrees with the request, so repeated calls are idempotent;
        // an x scale of exactly 0 is never changed.
        if ((transform.localScale.x > 0 && value) || (transform.localScale.x < 0 && value == false))
        {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        }
    }


    [FunctionInfoAttribute(Name = "是水平反转的", Text = "·是水平反转的", Type = "R")]
    public bool IsFlipX()
    {

        if (transform.localScale.x < 0)
        {
            return true;
        }
        return false;
    }

    [FunctionInfoAttribute(Name = "设置垂直反转", Text = "设置·的垂直反转为·")]
    public void SetFlipY(bool value)
    {
        if ((transform.localScale.y > 0 && value) || (transform.localScale.y < 0 && value == false))
        {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);
        }
    }

    [FunctionInfoAttribute(Name = "是垂直反转的", Text = "·是垂直反转的", Type = "R")]
    public bool IsFlipY()
    {

        if (transform.localScale.y < 0)
        {
            return true;
        }
        return false;
    }

    #endregion



    #region 角色操作部分



    public void SetPosAndClearForce(Vector2 pos)
    {
        SetPos(pos);
        // Units of type MovingUnit also get their rigidbody velocity zeroed so they don't carry
        // momentum after the teleport.
        if (this is MovingUnit)
        {
            ((MovingUnit)this).r2d.velocity = Vector2.zero;
        }
    }

    #endregion

    Unit assUnit;


    public Unit GetAssUnit()
    {
        return assUnit;
    }

    public void SetAssUnit( Unit unit)
    {
        // Only stored here and returned by GetAssUnit; this file attaches no behaviour to it.
        assUnit = unit;
    }

    #region 父子关系

    [FunctionInfoAttribute(Name = "设置父单位", Text = "设置·的父单位为·")]
    public void SetParent(Unit unit)
    {
        // A null unit leaves the parent unchanged.
        if (unit)
        {
            transform.SetParent(unit.transform);
        }
    }

    [FunctionInfoAttribute(Name = "父单位", Text = "·的父单位")]
    public Unit GetParent()
    {
        return transform.GetComponentInParent<Unit>();
    }


    #endregion

    #region 伤害和生命值部分

    SK_UnitAttribute unitAttribute;

    public void SetDeathVanishTime(float time)
    {
        // Restarts the fade progress at 1, which Update counts down over time seconds while the
        // unit is dead.
        deathVanishTime_ = 1;
        deathVanishTime = time;
    }

    SK_UnitAttribute UnitAttribute
    {
        get
        {
            if (unitAttribute == null)
            {

                // Looked up by exact skill type and cached once found; while the unit has none,
                // every access searches again.
                unitAttribute = (SK_UnitAttribute)GetSkill(typeof(SK_UnitAttribute));

            }
            return unitAttribute;
        }
    }


    [FunctionInfoAttribute(Name = "造成伤害", Text = "使·受到·伤害")]
    public void Damage(float value)
    {

   
        Damage_Data(new DamageData(value));
    }
    [FunctionInfoAttribute(Name = "最后造成的伤害值", Text = "最后造成的伤害值", Type = "R")]
    public static float lastDamageValue;
    /// <summary>
    /// 对单位进行伤害
    /// </summary>
    public void Damage_Data(DamageData dd)
    {

        // A unit owned by a player that is not the local player ignores damage here.
        if (player && (player.IsLocalPlayer == false))
        {
            return;
        }

        // Records the raw damageValue, while HP is reduced by GetDamageValue().
        lastDamageValue = dd.damageValue;
        RunUnitEvnet(UnitEvent.Damage);

        if (UnitAttribute != null)
        {
            if (UnitAttribute.IsInvincible() == false)
            {
                {
                    // Kill runs as soon as HP reaches 0 or below, and the HP panel is still
                    // refreshed afterwards when the attribute uses it.
                    UnitAttribute.hp -= dd.GetDamageValue();
                    if (UnitAttribute.hp <= 0)
                    {
                        Kill();
                    }

                    if (UnitAttribute.useHPUI)
                    {
                        if (UI_Game.GetInstance() != null)
                        {
                            UI_Game.GetInstance().hpPanel.SetUnitAttribute(UnitAttribute);
                        }
                    }
                }
            }
        }
        else
        {
            //当这个物体没有血量设置时直接判定为死亡
            Kill();
        }
        RunUnitEvnet(UnitEvent.DamageEnd);
    }




    [FunctionInfoAttribute(Name = "设置死亡后自动删除", Text = "设置·死亡后自动删除为·")]
    public void SetAutoDelete(bool be)
    {
        autoDelete = be;
    }

    [FunctionInfoAttribute(Name = "死亡后自动删除", Text = "·死亡后自动删除")]
    public bool GetAutoDelete()
    {
        return autoDelete;
    }

    bool AutoDelete()
    {
        // Deletes only non-player units with auto-delete on, and reports whether it did, so
        // callers can hide the unit instead.
        if (isPlayerUnit == false && autoDelete)
        {
            Delete();
            return true;
        }
        return false;
    }

    #region 死亡部分

    /// <summary>
    /// None removes or hides the unit at once on death; Animation fades it over 0.25 s and plays
    /// "Death".
    /// </summary>
    public DeathMode dm = DeathMode.Animation;
    public enum DeathMode
    {
        None,
        Animation
    }

    /// <summary>
    /// Defaults used until SetUnitData overwrites autoDelete from the unit data.
    /// </summary>
    float deathVanishTime = 1;
    bool autoDelete = true;

    float deathVanishTime_;

    [FunctionInfoAttribute(Name = "杀死", Text = "杀死·")]
    public void Kill()
    {
        ProfilerSample.BeginSample("UnitDeath");
        // Units already dead, and player units during game-wide invincibility, are left alone, so
        // Kill runs its body once per life.
        if (Game.isInvincible && IsPlayerUnit)
        {
            return;
        }

        if (GetState(UnitStateType.Death) != null)
        {
            return;
        }

        if (currentUseSkill != null)
        {
            // Ends a held skill while canUseSkill still reflects the pre-death state.
            UseSkillEnd(currentUseSkill);
        }

        // Clearing first removes Pause and any other state, so after this the unit holds only
        // Death and cannot be controlled.
        ClearState();
        AddState(UnitStateType.Death);
        RunUnitEvnet(UnitEvent.Death);//X
        RunUnitEvnet(UnitEvent.DeathOrDelete);//X

        // Revive's internal Kill skips removal, hiding, fading and the death animation; only the
        // state change, events and OnDeath run.
        if (!isReviveKill)
        {


            if (dm == DeathMode.None)
            {
                if (!AutoDelete())
                {
                    SetActive(false);
                }
            }
            else
            {
                SetDeathVanishTime(0.25f);
                if (dm == DeathMode.Animation)
                {
                    if (ua)
                    {
                        ua.EndPlayAll();
                        ua.AddPlay("Death");
                    }
                }
            }
        }


        OnDeath();

        ProfilerSample.EndSample();
    }


    [FunctionInfoAttribute(Name = "杀死(指定时间)", Text = "杀死·，在·秒后")]
    public void Kill_I(float time)
    {
        // Timer calls Kill after the given number of seconds; Kill's own dead check makes a repeat
        // harmless.
        Timer.Create(new Data.D_Void(Kill), time);
    }


    [FunctionInfoAttribute(Name = "是死亡的",Text = "·是死亡的", Type = "R")]
    public bool IsDeath()
    {
        if (GetState(UnitStateType.Death) != null)
        {
            return true;
        }
        return false;
    }


    protected virtual void OnDeath()
    {
    }



    [FunctionInfoAttribute(Name = "复活", Text = "复活·")]
    protected bool isReviveKill;


    public void Revive()
    {





        // A living unit is first put through a quiet Kill so Death and DeathOrDelete events fire
        // before revival.
        if (ContainsState(UnitStateType.Death) == false)
        {
            isReviveKill = true;
            Kill();
            isReviveKill = false;


        }

        // Re-enables the component, clears Death, restores colour, runs the OnRevive hook and
        // re-shows the unit, in that order.
        enabled = true;
        RemoveState(UnitStateType.Death);

        us.SetColorToDefault();
        OnRevive();
        SetActive(true);

        //复活的消息放在了OnRevive函数，然后被重写加入SetActive函数
        if (uc)
        {

            uc.SetColliderEnabled(true);
        }

        //在复活时如果关卡的位置改变了就设置到复活前所在的关卡
        //还有以前的那些隐藏和显示时有作用但是感觉没有太大用处
        SetLevel(level);

        RunUnitEvnet(UnitEvent.Revive);

    }

    protected virtual void OnRevive()
    {

    }
    #endregion

    #region 暂停部分

    [FunctionInfoAttribute(Name = "暂停", Text = "暂停·")]
    public void Pause()
    {
        //这里先将输入清零
        //利用冒泡的方式让单位下的所有物体不会继续碰撞
        OnPlayerInputAxis(Vector2.zero);
        //在虽然是暂停了，但是如果本身就是禁用了，还是会被禁用
        //使用Enabled不行，可能会使鼠标事件无法正常执行
        //以前的方法，检测激活状态再禁用，但是如果在禁用了的情况下触发碰撞，这个后期还是会打开
        //所以这里如果以前就是隐藏的，那么先打开禁用该对象的碰撞，然后再处理技能，最后在把对象隐藏上

        //先不让隐藏的玩家产生碰撞
        if (activeSelf)
        {
            // Skills are disabled with collision briefly off, and only while the unit is meant to
            // be shown.
            SetCollisionEnabled(false);
            for (int i = 0; i < skillList.Count; i++)
            {
                skillList[i].SetEnabled(false);
            }
            SetCollisionEnabled(true);
        }
        //这里先把单位设置为暂停状态，如果是玩家的控制的，由于设为暂停状态，玩家控制的方向将为0
        //然后再禁用会正常执行
        AddState(UnitStateType.Pause);

    }

    [FunctionInfoAttribute(Name = "恢复", Text = "恢复·")]
    public void UnPause()
    {
        //这里如果先设置。就有可能单位还在隐藏时走到这里

        for (int i = 0; i < skillList.Count; i++)
        {
            // Skills are enabled without checking whether they were enabled before the pause.
            skillList[i].SetEnabled(true);
        }

        RemoveState(UnitStateType.Pause);

    }

    [FunctionInfoAttribute(Name = "是暂停的", Text = "·是暂停的", Type = "R")]
    public bool IsPause()
    {
        // True while the Pause state is present, which Kill's ClearState removes.
        if (GetState(UnitStateType.Pause) != null)
        {
            return true;
        }
        return false;
    }
    #endregion



    #region 碰撞检测部分
    //碰撞检测


    [FunctionInfoAttribute(Name = "碰撞上方", Text = "·碰撞到上方", Type = "R")]
    public bool IsCollisionUp()
    {
        if (uc == null)
        {
            return false;
        }
        // No collider wrapper means no contact on any side.
        return uc.IsCollisionUp;
    }

    [FunctionInfoAttribute(Name = "碰撞下方", Text = "·碰撞到下方", Type = "R")]
    public bool IsCollisionDown()
    {
        if (uc == null)
        {
            return false;
        }
        return uc.IsCollisionDown;
    }

    [FunctionInfoAttribute(Name = "碰撞左方", Text = "·碰撞到左方", Type = "R")]
    public bool IsCollisionLeft()
    {
        if (uc == null)
        {
            return false;
        }
        return uc.IsCollisionLeft;
    }
    [FunctionInfoAttribute(Name = "碰撞右方", Text = "·碰撞到右方", Type = "R")]
    public bool IsCollisionRight()
    {
        if (uc == null)
        {
            return false;
        }
        return uc.IsCollisionRight;
    }


    #endregion

    #region 状态部分

    public void AddState(UnitStateType ust)
    {
        // Duplicates are ignored; a new state recomputes the control flags before the AddState
        // event, which can read UnitState.lastAddState.
        if (ContainsState(ust))
        {
            return;
        }
        UnitState us = UnitState.Create(ust);
        StateList.Add(us);
        UpdateState();
        UnitState.lastAddState = us;
        RunUnitEvnet(UnitEvent.AddState);
    }
    public void RemoveState(UnitStateType ust)
    {
        // Missing states are tolerated, but the flags are still recomputed and RemoveState is
        // still raised, with lastRemoveState set to null.
        UnitState us = GetState( ust);
        if (us != null)
        {
            stateList.Remove(us);
        }
        UpdateState();
        UnitState.lastRemoveState = us;
        RunUnitEvnet(UnitEvent.RemoveState);
    }

    public void ClearState()
    {
        // Raises no event, unlike AddState and RemoveState.
        stateList.Clear();
        UpdateState();

    }

    public bool ContainsState(UnitStateType ust)
    {
        // Linear scan by type through StateList, which also creates the list if needed.
        for (int i = 0; i < StateList.Count; i++)
        {
            if (StateList[i].type == ust)
            {
                return true;
            }
        }
        return false;

    }

    public UnitState GetState(UnitStateType ust)
    {
        for (int i = 0; i < StateList.Count; i++)
        {
            if (StateList[i].type == ust)
            {
                return stateList[i];
            }
        }
        return null;
    }



    #endregion
    #endregion

    #region 技能部分

    #region 获取赋值
    /// <summary>
    /// Skills attached to the unit, in the order added; key lookups return matches in this order.
    /// </summary>
    protected List<Skill> skillList = new List<Skill>();

    protected bool canUseSkill = true;

    /// <summary>
    /// Recomputed by UpdateState: false while the unit is dead or paused.
    /// </summary>
    protected bool canControl = true;//能否被控制(移动，使用技能等不包含受伤害)

    /// <summary>
    /// 这个玩家是否为空不一定表示这个物体没有操控者，虽然现在默认这样写。可以修改其为如果玩家为空那么可以是网络同步过来的数据
    /// </summary>
    protected Player player;
    [FunctionInfoAttribute(Name = "设置玩家", Text = "设置·的玩家为·")]
    public void SetPlayer(Player p)
    {
        // Damage_Data reads this to skip damage for units owned by a non-local player.
        player = p;
    }

    [FunctionInfoAttribute(Name = "玩家", Text = "·的玩家")]
    public Player GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// 在以前是用路径来添加技能，现在必须是与sda中的id是有同一个id即可添加，id可以是技能类型
    /// </summary>
    [FunctionInfoAttribute(Name = "添加技能", Text = "为·添加·技能")]
    public Skill AddSkill_SD(SkillData sd)
    {

        if(sd == null)
        {
            return null;
        }

        // Builds the skill from the data's id on this GameObject; null data returns null.
        return AddSkill(SkillManager.CreateSkillAndObjectAttributesDataArray(sd.id, this.gameObject));
    }

    public Skill AddSkill(System.Type type)
    {
        if (type == null)
        {
            return null;
        }

        // Uses the type's simple name as the skill data id.
        return AddSkill_SD(GameData.GetInstance().sda.GetSkillData(type.Name));
    }







    Skill AddSkill(Skill sk)
    {
        // The list does not reject duplicates; SetUnit links the skill back to this unit.
        skillList.Add(sk);
        sk.SetUnit(this);
        return sk;
    }

    [FunctionInfoAttribute(Name = "删除技能", Text = "为·删除·技能")]
    public void RemoveSkill_SD(SkillData sd)
    {
        Debug.Log("删除技能" + skillList.Count);


        // After a removal the index steps back, because the list has shifted, so every skill with
        // that id is removed.
        for (int i = 0; i < skillList.Count; i++)
        {
            if (skillList[i].sd.id == sd.id)
            {
                RemoveSkill(skillList[i]);
                i--;
            }


        }

    }

    #endregion


    #region 计时器
    bool openTimer;

    [FunctionInfoAttribute(Name = "开启计时器", Text = "为·开启内部计时器")]
    public void OpenTimer()
    {
        // Starts Update adding frame time to timerTime; the value is kept when the timer is
        // closed.
        openTimer = true;
    }
    [FunctionInfoAttribute(Name = "关闭计时器", Text = "为·关闭内部计时器")]
    public void CloseTimer()
    {
        openTimer = false;
    }
    [FunctionInfoAttribute(Name = "是否开启计时器", Text = "·是否开启内部计时器", Type = "R")]
    public bool IsOpenTimer()
    {
        return openTimer;
    }


    /// <summary>
    /// 计时器时间是个单位的计时，这样可以创建对象时不需要考虑中间的等待时间
    /// </summary>
    float timerTime;

    [FunctionInfoAttribute(Name = "计时器时间", Text = "·的内部计时器时间")]
    public float GetTimerTime()
    {
        return timerTime;
    }

    [FunctionInfoAttribute(Name = "设置计时器时间", Text = "设置·的内部计时器时间为·")]
    public void SetTimerTime(float time)
    {
        timerTime = time;
    }
    #endregion

    public void RemoveAllSkill()
    {
        // Same index-0 loop as ClearSkill: the update step leaves i at 0 until the list is empty.
        for (int i = 0; i < skillList.Count; i--, i++)
        {

            RemoveSkill(skillList[i]);
        }
    }

    public void RemoveSkill(System.Type type)
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            // Exact runtime type, so subclasses do not match; only the first match is removed.
            if (skillList[i].GetType() == type)
            {

                RemoveSkill(skillList[i]);
               
                return;
            }
        }
           
    }

    public void RemoveSkill(Skill sk)
    {
        // Skills not on this unit are ignored; removed ones are unlinked with SetUnit(null).
        if (skillList.Contains(sk))
        {
            skillList.Remove(sk);
            sk.SetUnit(null);
        }
    }



    void UpdateState()
    {
        // Death or Pause alone turns off both control and skill use; both flags return once
        // neither is present.
        if (ContainsState(UnitStateType.Death) || ContainsState(UnitStateType.Pause))
        {

            canControl = false;
            canUseSkill = false;
        }
        else
        {

            canControl = true;
            canUseSkill = true;
        }
    }


    public Skill[] GetAllSkill()
    {
        return skillList.ToArray();
    }

    public int GetSkillCount()
    {
        return skillList.Count;
    }

    public int GetReLoadSkillCount()
    {
        int count = 0;
        for (int i = 0;i<skillList.Count;i++)
        {
            // Counts skills whose IsReLoadSkill is set.
            if (skillList[i].IsReLoadSkill)
            {
                count += 1;
            }
        }
        return count;

    }



    [FunctionInfoAttribute(Name = "获取技能", Text = "从·身上获取·技能", Type = "R")]
    public Skill TGetSkill(SkillData sd)
    {
        return GetSkill(sd.id);
    }
    public Skill GetSkill(string id)
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            Debug.Log(skillList[i].sd.id + "___" + id);
            // Returns the first skill whose data id matches, or null.
            if (skillList[i].sd.id == id)
            {
                return skillList[i];
            }
        }
        return null;

    }

    public Skill GetSkill(System.Type type)
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            // Exact type match, first hit only.
            if (skillList[i].GetType() == type)
            {
                return skillList[i];
            }
        }
        return null;
    }

    public Skill lockKeySkill;
	
    List<Skill> controlKeySkillList;


    /// <summary>
    /// If the locked skill answers to the key, it is returned alone and other matches are dropped;
    /// otherwise all matching skills are returned. The list buffer is reused, but each call returns
    /// a new array.
    /// </summary>
    public Skill[] GetSkills(ControlKey ck)
    {
        if (controlKeySkillList == null)
        {
            controlKeySkillList = new List<Skill>();
        }
        controlKeySkillList.Clear();
        for (int i = 0; i < skillList.Count; i++)
        {
            if (lockKeySkill != null && skillList[i] == lockKeySkill && lockKeySkill.ControlKeyDetection(ck))
            {
                controlKeySkillList.Clear();
                controlKeySkillList.Add(lockKeySkill);
                break;
            }
            else if (skillList[i].ControlKeyDetection(ck))
            {
                controlKeySkillList.Add(skillList[i]);
            }
        }

        return controlKeySkillList.ToArray();

    }


    public Skill GetSkill(ControlKey ck)
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            // First matching skill in list order; lockKeySkill is not considered.
            if (skillList[i].ControlKeyDetection(ck))
            {
                return skillList[i];
            }
        }
        return null;

    }

    #region 输入部分

    /// <summary>
    ///按下技能
    /// </summary>
    public void UseSkillStart(Skill sk)
    {
        // The checked KeyInput call and its event run only when skills are usable, while the
        // _IgnoreCondition call always runs, so a skill can react even while the unit is paused or
        // dead.
        if (canUseSkill)
        {
        sk.KeyInputStart();
        RunUnitEvnet(UnitEvent.UseSkillStart);
        }
        sk.KeyInputStart_IgnoreCondition();
        currentUseSkill = sk;

    }

    public void UseSkill(Skill sk)
    {
        if (canUseSkill)
        {
        sk.KeyInput();
        RunUnitEvnet(UnitEvent.UseSkill);
        }
        sk.KeyInput_IgnoreCondition();
        currentUseSkill = sk;
    }

    public void UseSkillEnd(Skill sk)
    {
        if (canUseSkill)
        {
        sk.KeyInputEnd();
        RunUnitEvnet(UnitEvent.UseSkillEnd);
        }
        sk.KeyInputEnd_IgnoreCondition();
        // Cleared even when skills are not usable, so Kill's check finds no held skill afterwards.
        currentUseSkill = null;
    }


    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnFixedUpdate()
    {

    }

    protected virtual void OnLateFixedUpdate()
    {

    }
    protected virtual void OnStart()
    {

    }

    protected virtual void OnCreateEnd()
    {
    }


    protected virtual void OnAwake()
    {
    }

    #endregion

    #region 玩家操作部分

    public virtual void OnPlayerInputAxis(Vector2 axis)
    {

        // The unchecked event always sees the raw axis; when control is off, E_AxisMotion gets
        // zero so listeners stop rather than keep the last input.
        if (E_AxisMotion_IgnoreCondition != null)
        {
            E_AxisMotion_IgnoreCondition(axis);
        }

        if (canControl == false)
        {
            if (E_AxisMotion != null)
            {
                E_AxisMotion(Vector2.zero);
            }
            return;
        }
        if (E_AxisMotion != null)
        {
            E_AxisMotion(axis);
        }

    }

    
    /// <summary>
    /// 处理技能的输入——判断条件
    /// </summary>
    [FunctionInfoAttribute(Name = "最后按下的控制键")]
    public static ControlKey lastInputControlKey;

    [FunctionInfoAttribute(Name = "最后按下的控制键比较",Text = "最后按下的控制键··",Type="R")]
    public static bool ControlKeyComparison_L(ComparisonOperator2 co, ControlKey c2)
    {
        return ControlKeyComparison(lastInputControlKey,co, c2);
    }

    [FunctionInfoAttribute(Name = "控制键比较", Text = "···", Type = "R")]
    public static bool ControlKeyComparison(ControlKey c,ComparisonOperator2 co, ControlKey c2)
    {

        return co.Get(c==c2);
    }

    public virtual void OnPlayerInput(ControlKey ck, int type)
    {
        // Stored so handlers can read it during this call; it is reset to None at the end, except
        // when the unit has no skills and the method returns early.
        lastInputControlKey = ck;

        if (type == (int)EventType.KeyDown)
        {
            RunUnitEvnet(UnitEvent.ControlKeyInputStart);//X
        }
        else if (type == (int)EventType.KeyPersist)
        {
            RunUnitEvnet(UnitEvent.ControlKeyInput);//X
        }
        else if (type == (int)EventType.KeyUp)
        {
            RunUnitEvnet(UnitEvent.ControlKeyInputEnd);//X

        }

        if (skillList.Count <= 0)
        {
            return;
        }


        // Skills are chosen by key with lockKeySkill taking priority, then each gets the start,
        // hold or end call matching the input type.
        Skill[] sks=GetSkills(ck);

        foreach (Skill sk in sks)
        {
            if (sk == null)
            {
                continue;
            }


            if (type == (int)EventType.KeyDown)
            {

                UseSkillStart(sk);
            }
            else if (type == (int)EventType.KeyPersist)
            {
                UseSkill(sk);
            }
            else if (type == (int)EventType.KeyUp)
            {
                UseSkillEnd(sk);
            }
        }


        // Reset after dispatch, so ControlKeyComparison_L sees the key only inside handlers run by
        // this call.
        lastInputControlKey = ControlKey.None;

    }


    public delegate void D_UnitInteraction(Unit target);

    public event D_UnitInteraction E_UnitInteraction;
    public void OnUnitInteraction(Unit target)
    {
        // Raises E_UnitInteraction with the target; nothing happens when no handler is attached.
        if (E_UnitInteraction != null)
        {
            E_UnitInteraction(target);
        }
    }


    #endregion

    #endregion
}
