/*
 * Builds the unit's 2D collider from its collider data and keeps a record for each collider it
 * currently touches. The records are fed by Unity's collision and trigger enter, stay and exit
 * messages. Each record names the other unit, the side it is on and whether both colliders are
 * solid. The unit's enabled skills are told of every entry and exit, and solid contacts also get
 * collision-info calls on enter, stay and exit. The side is judged against the bounds saved in
 * LateUpdate on the previous frame. LateUpdate also turns destroyed colliders, which send no exit
 * message, into exits.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单位碰撞器：记录碰撞到的单位与碰撞方向（上下左右），通知单位的技能（触发器只通知进入和离开单位）
/// </summary>
public class UnitCollider : MonoBehaviour
{
    /// <summary>
    /// 碰撞信息
    /// </summary>
    public class CollisionInfo
    {
        /// <summary>
        /// Up and Down are chosen from world y, and Left and Right from world x. tcdv holds the
        /// same side in the unit's rotated frame.
        /// </summary>
        public enum CollisionDirection
        {
            Up,
            Down,
            Left,
            Right
        }

        //碰撞到的单位
        public Unit unit;
        //碰撞到的单位在自己的哪一边
        public CollisionDirection cd;
        //碰撞方向向量（世界坐标）
        public Vector2 cdv;
        //碰撞方向向量（自己的局部坐标，旋转后仍以自己为准）
        public Vector2 tcdv;
        //碰撞法线（从自己指向对方）
        public Vector2 normal;
        //是实体碰撞（双方都不是触发器）
        public bool isEntity;
    }

    //判断上一帧是否已经在某个轴上重叠的最小值
    const float MIN_OVERLAP = 0.01f;

    public Unit unit;
    public Collider2D c2d;
    ColliderData colliderData;

    /// <summary>
    /// Keyed by the other collider, so a unit with two colliders touching this one has two records.
    /// The unit queries remove duplicate units.
    /// </summary>
    Dictionary<Collider2D, CollisionInfo> collisionDic = new Dictionary<Collider2D, CollisionInfo>();
    /// <summary>
    /// Own bounds at the end of the previous frame, used to tell which side a contact came from.
    /// </summary>
    Bounds lastBounds;
    bool hasLastBounds;

    public BoxCollider2D Box
    {
        get { return c2d as BoxCollider2D; }
    }

    /// <summary>
    /// 按碰撞数据设置碰撞器
    /// </summary>
    public void Set(ColliderData cd)
    {
        colliderData = cd;
        // Any collider type other than circle or polygon gets a box.
        System.Type type = typeof(BoxCollider2D);
        if (cd.colliderType == Data.C_CIRCLE)
        {
            type = typeof(CircleCollider2D);
        }
        else if (cd.colliderType == Data.C_POLYGON)
        {
            type = typeof(PolygonCollider2D);
        }
        // A collider of the wrong type is destroyed and one of the right type added. A matching
        // one is reused, and its settings are overwritten.
        if (c2d != null && c2d.GetType() != type)
        {
            Destroy(c2d);
            c2d = null;
        }
        if (c2d == null)
        {
            c2d = (Collider2D)gameObject.AddComponent(type);
        }
        c2d.isTrigger = cd.collisionMode == ColliderData.CollisionMode.Trigger;
        UpdateSize();
    }

    /// <summary>
    /// 按单位的大小更新碰撞器（碰撞数据的大小是世界大小，这里换算成精灵缩放后的大小）
    /// </summary>
    public void UpdateSize()
    {
        if (c2d == null || colliderData == null)
        {
            return;
        }
        // Collider data sizes are world sizes, so each value is divided by this object's scale to
        // cancel it. A zero axis counts as 1 to avoid dividing by zero. Example: a 2×1 world
        // sprite on an object scaled by 2 gives a box of 1×0.5, which shows as 2×1.
        Vector3 s = transform.localScale;
        Vector2 scale = new Vector2(s.x == 0 ? 1 : Mathf.Abs(s.x), s.y == 0 ? 1 : Mathf.Abs(s.y));
        Vector2 size = unit && unit.us ? unit.us.GetWorldSize() : Vector2.one;
        if (c2d is BoxCollider2D)
        {
            BoxCollider2D box = (BoxCollider2D)c2d;
            if (colliderData.IsDefault())
            {
                box.size = new Vector2((size.x + colliderData.sizeOffsetX) / scale.x, (size.y + colliderData.sizeOffsetY) / scale.y);
                box.offset = Vector2.zero;
            }
            else
            {
                //没有设置的边使用单位的大小
                float x = colliderData.sizeX > 0 ? colliderData.sizeX : size.x + colliderData.sizeOffsetX;
                float y = colliderData.sizeY > 0 ? colliderData.sizeY : size.y + colliderData.sizeOffsetY;
                box.size = new Vector2(x / scale.x, y / scale.y);
                // Non-default data moves the box up by offsetY and sets its edge radius. Default
                // data only centers the box.
                box.offset = new Vector2(0, colliderData.offsetY / scale.y);
                box.edgeRadius = colliderData.radius;
            }
        }
        else if (c2d is CircleCollider2D)
        {
            CircleCollider2D circle = (CircleCollider2D)c2d;
            // The default radius is half the smaller sprite side, divided by the larger scale axis
            // because a circle can't stretch. Example: a 2×1 sprite at scale 1 gives radius 0.5.
            float r = colliderData.IsDefault() ? Mathf.Min(size.x, size.y) * 0.5f : colliderData.radius;
            circle.radius = r / Mathf.Max(scale.x, scale.y);
            circle.offset = new Vector2(0, colliderData.offsetY / scale.y);
        }
        else if (c2d is PolygonCollider2D && colliderData.p != null)
        {
            // Polygon points are scaled per axis. Without points, the collider keeps its current
            // shape.
            Vector2[] points = new Vector2[colliderData.p.Length];
            for (int i = 0; i < points.Length; i++)
            {
                Vector2 p = colliderData.p[i].ToVector2();
                points[i] = new Vector2(p.x / scale.x, p.y / scale.y);
            }
            ((PolygonCollider2D)c2d).points = points;
        }
    }

    public void SetColliderEnabled(bool be)
    {
        if (c2d)
        {
            c2d.enabled = be;
        }
    }

    /// <summary>
    /// 碰撞器的世界大小
    /// </summary>
    public Vector2 GetSize()
    {
        if (c2d == null)
        {
            return Vector2.zero;
        }
        // Bounds are the axis-aligned world box, so a rotated collider reports its enclosing box.
        return c2d.bounds.size;
    }

    #region 碰撞到的单位
    public bool IsCollisionUp
    {
        get { return IsCollision(CollisionInfo.CollisionDirection.Up); }
    }

    public bool IsCollisionDown
    {
        get { return IsCollision(CollisionInfo.CollisionDirection.Down); }
    }

    public bool IsCollisionLeft
    {
        get { return IsCollision(CollisionInfo.CollisionDirection.Left); }
    }

    public bool IsCollisionRight
    {
        get { return IsCollision(CollisionInfo.CollisionDirection.Right); }
    }

    /// <summary>
    /// Only solid contacts count for a side. Destroyed colliders still waiting for LateUpdate are
    /// skipped.
    /// </summary>
    bool IsCollision(CollisionInfo.CollisionDirection cd)
    {
        foreach (KeyValuePair<Collider2D, CollisionInfo> item in collisionDic)
        {
            if (item.Key != null && item.Value.isEntity && item.Value.cd == cd)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Includes trigger contacts. Each unit appears once even if several of its colliders touch.
    /// </summary>
    public Unit[] GetAllCollisionUnit()
    {
        List<Unit> list = new List<Unit>();
        foreach (KeyValuePair<Collider2D, CollisionInfo> item in collisionDic)
        {
            if (item.Key != null && item.Value.unit != null && !list.Contains(item.Value.unit))
            {
                list.Add(item.Value.unit);
            }
        }
        return list.ToArray();
    }

    public int GetCollisionUnitCount()
    {
        return GetAllCollisionUnit().Length;
    }

    public bool ContainsCollisionUnit(Unit target)
    {
        return System.Array.IndexOf(GetAllCollisionUnit(), target) >= 0;
    }

    /// <summary>
    /// 立即检测与碰撞器重叠的所有单位
    /// </summary>
    public Unit[] CheckAllCollisionUnit()
    {
        List<Unit> list = new List<Unit>();
        if (c2d == null)
        {
            return list.ToArray();
        }
        // A zero-distance box cast over the axis-aligned bounds finds everything overlapping that
        // box. Circles, polygons and rotated colliders are therefore tested by their enclosing
        // rectangle. The recorded contacts are neither used nor changed.
        Bounds b = c2d.bounds;
        RaycastHit2D[] hits = Physics2D.BoxCastAll(b.center, b.size, 0, Vector2.up, 0);
        for (int i = 0; i < hits.Length; i++)
        {
            Unit u = hits[i].collider ? Unit.Get(hits[i].collider.gameObject) : null;
            if (u != null && u != unit && !list.Contains(u))
            {
                list.Add(u);
            }
        }
        return list.ToArray();
    }
    #endregion

    #region 碰撞消息
    void OnCollisionEnter2D(Collision2D collision)
    {
        Enter(collision.collider);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        Stay(collision.collider);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        Exit(collision.collider);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Enter(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        Stay(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Exit(other);
    }

    void Enter(Collider2D other)
    {
        Unit target = Unit.Get(other.gameObject);
        // Contacts with non-units, with its own unit, or already recorded are ignored. Everything
        // is ignored while this collider has no unit.
        if (unit == null || target == null || target == unit || collisionDic.ContainsKey(other))
        {
            return;
        }
        CollisionInfo ci = new CollisionInfo();
        ci.unit = target;
        // The record is stored before skills are told, so their queries already see the new
        // contact.
        collisionDic.Add(other, ci);
        UpdateCollisionInfo(ci, other);

        // Every active skill gets OnEnter_Unit before any skill gets OnEnter_CollisionInfo. The
        // second call is made only for solid contacts.
        Skill[] sks = unit.GetAllSkill();
        for (int i = 0; i < sks.Length; i++)
        {
            if (IsActiveSkill(sks[i]))
            {
                sks[i].OnEnter_Unit(target);
            }
        }
        for (int i = 0; i < sks.Length; i++)
        {
            if (IsActiveSkill(sks[i]) && ci.isEntity)
            {
                sks[i].OnEnter_CollisionInfo(ci);
            }
        }
    }

    void Stay(Collider2D other)
    {
        CollisionInfo ci;
        // A stay without a recorded enter is handled as an enter, so a contact that began before
        // the record existed is picked up on the next step.
        if (!collisionDic.TryGetValue(other, out ci))
        {
            Enter(other);
            return;
        }
        // The side is recomputed on every stay, but only solid contacts are passed on to skills.
        UpdateCollisionInfo(ci, other);
        if (!ci.isEntity)
        {
            return;
        }
        Skill[] sks = unit.GetAllSkill();
        for (int i = 0; i < sks.Length; i++)
        {
            if (IsActiveSkill(sks[i]))
            {
                sks[i].OnStay_CollisionInfo(ci);
            }
        }
    }

    void Exit(Collider2D other)
    {
        CollisionInfo ci;
        if (!collisionDic.TryGetValue(other, out ci))
        {
            return;
        }
        // The record is removed before any notification, so skills see the contact as ended.
        collisionDic.Remove(other);
        if (unit == null)
        {
            return;
        }
        Skill[] sks = unit.GetAllSkill();
        for (int i = 0; i < sks.Length; i++)
        {
            if (IsActiveSkill(sks[i]) && ci.unit != null)
            {
                sks[i].OnExit_Unit(ci.unit);
            }
        }
        for (int i = 0; i < sks.Length; i++)
        {
            if (IsActiveSkill(sks[i]) && ci.isEntity)
            {
                sks[i].OnExit_CollisionInfo(ci);
            }
        }
    }

    /// <summary>
    /// Each call first checks that the skill belongs to this unit and is enabled.
    /// </summary>
    bool IsActiveSkill(Skill sk)
    {
        return sk != null && sk.unit == unit && sk.enabled;
    }

    void LateUpdate()
    {
        //被删除的碰撞器不会再发来离开的消息
        List<Collider2D> list = null;
        // Destroyed keys are gathered first because a dictionary can't be changed while it is
        // being enumerated.
        foreach (Collider2D c in collisionDic.Keys)
        {
            if (c == null)
            {
                if (list == null)
                {
                    list = new List<Collider2D>();
                }
                list.Add(c);
            }
        }
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Exit(list[i]);
            }
        }
        if (c2d)
        {
            // Saved at the end of the frame, so the next frame's contact messages compare against
            // this position.
            lastBounds = c2d.bounds;
            hasLastBounds = true;
        }
    }
    #endregion

    /// <summary>
    /// 从上一帧的位置判断对方在哪一边
    /// </summary>
    void UpdateCollisionInfo(CollisionInfo ci, Collider2D other)
    {
        Bounds a = c2d.bounds;
        Bounds b = other.bounds;
        // Before the first LateUpdate, the current bounds are used.
        Bounds a0 = hasLastBounds ? lastBounds : a;
        // ox and oy are how much the previous own bounds and the other's current bounds overlap on
        // each axis. A negative value is a gap.
        float ox = Mathf.Min(a0.max.x, b.max.x) - Mathf.Max(a0.min.x, b.min.x);
        float oy = Mathf.Min(a0.max.y, b.max.y) - Mathf.Max(a0.min.y, b.min.y);
        bool vertical;
        // Example: an own box last frame at x 0..1, y 1..2 and another at x 0.5..1.5, y 0..1 give
        // ox 0.5 and oy 0. The other came from below, so the side is Down.
        if (ox > MIN_OVERLAP && oy > MIN_OVERLAP)
        {
            //已经重叠：按当前重叠较少的轴
            float cx = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
            float cy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
            // When already overlapping on both axes, the axis with the smaller current overlap is
            // taken. Ties go vertical.
            vertical = cy <= cx;
        }
        else
        {
            //从角上碰到时优先当作上下
            vertical = ox > MIN_OVERLAP || oy <= MIN_OVERLAP;
        }
        if (vertical)
        {
            // The side comes from the centers: a center above its own is Up, otherwise Down.
            ci.cd = b.center.y > a.center.y ? CollisionInfo.CollisionDirection.Up : CollisionInfo.CollisionDirection.Down;
            ci.cdv = b.center.y > a.center.y ? Vector2.up : Vector2.down;
        }
        else
        {
            ci.cd = b.center.x > a.center.x ? CollisionInfo.CollisionDirection.Right : CollisionInfo.CollisionDirection.Left;
            ci.cdv = b.center.x > a.center.x ? Vector2.right : Vector2.left;
        }
        // Turns the world direction into the unit's frame and rounds each part to -1, 0 or 1. A
        // unit turned 90° counter-clockwise sees world Up as (1, 0).
        Vector2 t = unit.transform.InverseTransformDirection(ci.cdv);
        ci.tcdv = new Vector2(Mathf.Round(t.x), Mathf.Round(t.y));
        // normal is the same world axis as cdv.
        ci.normal = ci.cdv;
        ci.isEntity = !c2d.isTrigger && !other.isTrigger;
    }
}
