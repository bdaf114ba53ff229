// Unity 替身 (stand-in): not the real engine.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags] public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class PhysicsMaterial2D : Object
    {
    }

    /// <summary>刚体：保存速度、重力倍数和类型；Physics2D.Simulate 每步按速度移动它的物体，动态刚体被推出实体碰撞器</summary>
    public sealed class Rigidbody2D : Component
    {
        internal Vector2 m_Force;
        internal Vector2? m_MoveTo;

        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float drag { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
        public bool simulated { get; set; } = true;
        public bool useFullKinematicContacts { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Force 累加到下一步，Impulse 立即改速度；只对动态刚体</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            // This stub adds an impulse to the velocity in full, as if the mass were 1, unlike
            // Unity, which divides the impulse by the body's mass.
            if (mode == ForceMode2D.Impulse) velocity += force;
            else m_Force += force;
        }

        /// <summary>下一步物理时移到该位置</summary>
        public void MovePosition(Vector2 position) { m_MoveTo = position; }
    }

    /// <summary>碰撞器：世界中的轴对齐包围盒（由大小、偏移、缩放和绕 z 的旋转得出）</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                GetBox(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }

        /// <summary>本地半尺寸（不含偏移）；多边形另算</summary>
        internal abstract Vector2 LocalHalfSize { get; }

        internal virtual void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 h = LocalHalfSize;
            float hx = Mathf.Abs(h.x * s.x), hy = Mathf.Abs(h.y * s.y);
            float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Abs(Mathf.Cos(a)), sn = Mathf.Abs(Mathf.Sin(a));
            Vector2 ext = new Vector2(c * hx + sn * hy, sn * hx + c * hy);
            Vector2 center = transform.TransformPoint(offset);
            min = center - ext;
            max = center + ext;
        }

        /// <summary>在场景中、物体激活且碰撞器启用</summary>
        internal bool IsLive { get { return !m_Destroyed && isActiveAndEnabled && gameObject.m_Live; } }

        /// <summary>和这个碰撞器重叠、并通过过滤器的其他碰撞器，写进 results，返回个数</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            foreach (Collider2D c in Physics2D.LiveColliders())
                if (c != this && n < results.Length && contactFilter.Accepts(c) && Physics2D.Overlaps(this, c)) results[n++] = c;
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Vector2 LocalHalfSize { get { return size * 0.5f + new Vector2(edgeRadius, edgeRadius); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalHalfSize { get { return new Vector2(radius, radius); } }

        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            Vector2 center = transform.TransformPoint(offset);
            min = center - new Vector2(r, r);
            max = center + new Vector2(r, r);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 LocalHalfSize { get { return Vector2.zero; } }

        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                Vector2 w = transform.TransformPoint(p + offset);
                min = Vector2.Min(min, w);
                max = Vector2.Max(max, w);
            }
            if (points.Length == 0) min = max = transform.position;
        }
    }

    /// <summary>效应器只保存设置（没有接触解算）</summary>
    public abstract class Effector2D : Behaviour
    {
        public bool useColliderMask { get; set; } = true;
    }

    public class PlatformEffector2D : Effector2D
    {
        public float surfaceArc { get; set; } = 180;
        public float rotationalOffset { get; set; }
    }
}
