// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public bool useDepth;
        public LayerMask layerMask;
        public float minDepth;
        public float maxDepth;

        internal bool Accepts(Collider2D c)
        {
            // Triggers are always rejected; Unity rejects them only when the filter's useTriggers
            // is false, its default for a new filter.
            if (c.isTrigger) return false;
            if (useLayerMask && (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            float z = c.transform.position.z;
            return !useDepth || (z >= minDepth && z <= maxDepth);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>发给 OnCollision*2D 的碰撞信息：collider 是对方</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>
    /// 2D 物理，朴素版：刚体按速度移动；碰撞器是轴对齐包围盒；包围盒开始、保持、停止重叠时发 OnCollision*2D / OnTrigger*2D；
    /// 动态刚体被推出碰到的实体碰撞器；查询（射线、盒/圆投射、重叠）在指定层上检测这些包围盒。
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        // 上一步重叠着的碰撞器对（键按实例 id 排序），值：是否触发器接触
        static Dictionary<(Collider2D, Collider2D), bool> s_Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in StandIn.s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider2D c2 && c2.IsLive) list.Add(c2);
            return list;
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            Vector2 amin, amax, bmin, bmax;
            a.GetBox(out amin, out amax);
            b.GetBox(out bmin, out bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
        }

        // 推出后留下的嵌入厚度，保持接触；判断移动前是否已在某个轴上重叠的最小值
        const float SKIN = 0.001f, MIN_OVERLAP = 0.01f;

        /// <summary>走一步：移动刚体，把动态刚体推出实体，再比较碰撞器对的重叠并发消息</summary>
        internal static void Simulate(float step)
        {
            var before = new Dictionary<Collider2D, Bounds>();
            foreach (Collider2D c in LiveColliders()) before[c] = c.bounds;
            foreach (GameObject go in StandIn.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb != null && rb.simulated) Move(rb, step);
            }
            Solve(before);

            // 包围盒和刚体每步只算一次；没有刚体的碰撞器之间不比较
            List<Collider2D> cols = LiveColliders();
            int n = cols.Count;
            var mins = new Vector2[n];
            var maxs = new Vector2[n];
            var rbs = new Rigidbody2D[n];
            for (int i = 0; i < n; i++) { cols[i].GetBox(out mins[i], out maxs[i]); rbs[i] = cols[i].attachedRigidbody; }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < n; i++)
            {
                if (rbs[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (rbs[j] != null && j < i)) continue;
                    Collider2D a = cols[i], b = cols[j];
                    bool trigger;
                    if (a.gameObject == b.gameObject || !CanTouch(a, b, rbs[i], rbs[j], out trigger)) continue;
                    if (!(mins[i].x < maxs[j].x && mins[j].x < maxs[i].x && mins[i].y < maxs[j].y && mins[j].y < maxs[i].y)) continue;
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            }

            var last = s_Contacts;
            s_Contacts = now;
            foreach (var pair in now)
            {
                bool was;
                bool stay = last.TryGetValue(pair.Key, out was) && was == pair.Value;
                // Stay goes out every step while a pair keeps overlapping; Unity stops sending it
                // once the bodies fall asleep.
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (var pair in last)
            {
                bool isNow;
                if (!now.TryGetValue(pair.Key, out isNow) || isNow != pair.Value) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            }
        }

        static void Move(Rigidbody2D rb, float step)
        {
            if (rb.bodyType == RigidbodyType2D.Static) { rb.m_Force = Vector2.zero; rb.m_MoveTo = null; return; }
            Vector2 v = rb.velocity;
            if (rb.bodyType == RigidbodyType2D.Dynamic)
            {
                v += (gravity * rb.gravityScale + rb.m_Force) * step;
                v *= 1f / (1f + rb.drag * step);
            }
            rb.m_Force = Vector2.zero;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            rb.velocity = v;
            if (rb.m_MoveTo != null) { rb.position = rb.m_MoveTo.Value; rb.m_MoveTo = null; }
            else if (v != Vector2.zero) rb.transform.position += new Vector3(v.x * step, v.y * step, 0);
        }

        /// <summary>
        /// 动态刚体的实体碰撞器和别的实体碰撞器重叠时，沿一个轴把刚体推出去，并去掉朝向对方的速度。
        /// 轴按移动前的位置选：移动前已在两个轴上重叠时取现在重叠较少的轴，否则取移动前没有重叠的轴（从角上碰到时取上下）。
        /// </summary>
        static void Solve(Dictionary<Collider2D, Bounds> before)
        {
            List<Collider2D> cols = LiveColliders();
            foreach (Collider2D a in cols)
            {
                Rigidbody2D ra = a.attachedRigidbody;
                if (a.isTrigger || !IsDynamic(ra) || !ra.simulated) continue;
                foreach (Collider2D b in cols)
                {
                    Rigidbody2D rb = b.attachedRigidbody;
                    if (b.isTrigger || b.gameObject == a.gameObject || rb == ra || (rb != null && !rb.simulated) || !Overlaps(a, b)) continue;
                    Bounds ab = a.bounds, bb = b.bounds, a0;
                    if (!before.TryGetValue(a, out a0)) a0 = ab;
                    float ox = Mathf.Min(a0.max.x, bb.max.x) - Mathf.Max(a0.min.x, bb.min.x);
                    float oy = Mathf.Min(a0.max.y, bb.max.y) - Mathf.Max(a0.min.y, bb.min.y);
                    float cx = Mathf.Min(ab.max.x, bb.max.x) - Mathf.Max(ab.min.x, bb.min.x);
                    float cy = Mathf.Min(ab.max.y, bb.max.y) - Mathf.Max(ab.min.y, bb.min.y);
                    bool vertical = ox > MIN_OVERLAP && oy > MIN_OVERLAP ? cy <= cx : ox > MIN_OVERLAP || oy <= MIN_OVERLAP;
                    Vector2 v = ra.velocity;
                    Vector3 offset = Vector3.zero;
                    if (vertical && bb.center.y > ab.center.y) { offset.y = -Mathf.Max(0, ab.max.y - bb.min.y - SKIN); v.y = Mathf.Min(v.y, 0); }
                    else if (vertical) { offset.y = Mathf.Max(0, bb.max.y - ab.min.y - SKIN); v.y = Mathf.Max(v.y, 0); }
                    else if (bb.center.x > ab.center.x) { offset.x = -Mathf.Max(0, ab.max.x - bb.min.x - SKIN); v.x = Mathf.Min(v.x, 0); }
                    else { offset.x = Mathf.Max(0, bb.max.x - ab.min.x - SKIN); v.x = Mathf.Max(v.x, 0); }
                    ra.velocity = v;
                    ra.transform.position += offset;
                }
            }
        }

        /// <summary>Unity 的规则：至少一方有刚体；实体碰撞要有动态刚体（或运动学刚体开了 useFullKinematicContacts）</summary>
        static bool CanTouch(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb, out bool trigger)
        {
            trigger = a.isTrigger || b.isTrigger;
            if (ra != null && !ra.simulated) return false;
            if (rb != null && !rb.simulated) return false;
            if (ra == null && rb == null) return false;
            if (ra != null && ra == rb) return false;
            if (trigger) return true;
            return IsDynamic(ra) || IsDynamic(rb) || IsFullKinematic(ra) || IsFullKinematic(rb);
        }
        static bool IsDynamic(Rigidbody2D r) { return r != null && r.bodyType == RigidbodyType2D.Dynamic; }
        static bool IsFullKinematic(Rigidbody2D r) { return r != null && r.bodyType == RigidbodyType2D.Kinematic && r.useFullKinematicContacts; }

        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Send(a, "OnTrigger" + phase + "2D", b);
                Send(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            // Each callback gets a Collision2D carrying only the other collider; Unity's also
            // gives contact points and relative velocity.
            Send(a, "OnCollision" + phase + "2D", new Collision2D { collider = b });
            Send(b, "OnCollision" + phase + "2D", new Collision2D { collider = a });
        }

        /// <summary>发给碰撞器的物体，刚体在别的物体上时也发给它</summary>
        static void Send(Collider2D self, string message, object arg)
        {
            GameObject go = self.gameObject;
            if (go == null || go.m_Destroyed) return;
            // 物体被隐藏时也发离开消息（Unity 的 Physics2D.callbacksOnDisable 默认开着）
            if (go.activeInHierarchy || message.EndsWith("Exit2D")) SendTo(go, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) SendTo(rb.gameObject, message, arg);
        }
        static void SendTo(GameObject go, string message, object arg)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) StandIn.Send(mb, message, arg);
        }

        // —— 查询 ——

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return First(Cast(origin, Vector2.zero, direction, distance, layerMask, minDepth, maxDepth));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask, minDepth, maxDepth);
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            // The angle argument is ignored, so the box is always axis-aligned; Unity rotates it
            // by that many degrees.
            return Cast(origin, size * 0.5f, direction, distance, layerMask, minDepth, maxDepth);
        }

        static RaycastHit2D First(RaycastHit2D[] hits) { return hits.Length > 0 ? hits[0] : new RaycastHit2D(); }

        /// <summary>
        /// 把半尺寸为 half 的盒子从 origin 沿 direction 移动至多 distance：每个碰撞器的包围盒按 half 扩大后做射线-盒子求交（slab 法）。
        /// 起点已经在里面的距离为 0。结果按距离排序。
        /// </summary>
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 dir = direction.sqrMagnitude > 0 ? direction.normalized : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                Vector2 min, max;
                c.GetBox(out min, out max);
                min -= half;
                max += half;
                float enter = 0, exit = distance;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                    if (d == 0) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > enter) enter = t1;
                    exit = Mathf.Min(exit, t2);
                    hit = enter <= exit;
                }
                if (!hit) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
