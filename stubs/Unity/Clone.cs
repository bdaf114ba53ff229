// Unity 替身 (stand-in): not the real engine.
// Instantiate：深拷贝物体树和组件的序列化字段，树内的引用指向拷贝
#pragma warning disable SYSLIB0050 // NotSerialized 是 [NonSerialized] 的标记
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Clone
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is not a GameObject or component gets a shallow copy of every
                // field here, so its lists and arrays are shared with the original. Unity builds
                // the copy from the serialized data, so the copy gets lists of its own.
                var copy = (Object)MemberwiseCopy(original);
                copy.m_Name = original.m_Name + "(Clone)";
                copy.m_InstanceId = Object.NewId();
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            StandIn.s_Building++;
            try
            {
                root = CopyTree(src, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) { CopyFields(c, (Component)pair.Value, map); InitSerialized(pair.Value); }
            }
            finally { StandIn.s_Building--; }
            root.m_Name = src.m_Name + "(Clone)";
            if (parent != null) root.m_Transform.SetParent(parent, false);
            StandIn.MakeLive(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            if (src.m_Transform is RectTransform srt)
            {
                var rt = StandIn.MakeRect(go);
                rt.m_AnchorMin = srt.m_AnchorMin; rt.m_AnchorMax = srt.m_AnchorMax; rt.m_AnchoredPosition = srt.m_AnchoredPosition;
                rt.m_SizeDelta = srt.m_SizeDelta; rt.m_Pivot = srt.m_Pivot;
            }
            Transform t = go.m_Transform, st = src.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
            }
            foreach (var child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cgo = CopyTree(child.gameObject, map);
                cgo.m_Transform.m_Parent = t;
                t.m_Children.Add(cgo.m_Transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>Unity 会序列化的字段：公有或 [SerializeField]，不是 [NonSerialized]；替身自己的类型复制全部实例字段</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (IsEngineType(t) || (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
        }

        /// <summary>复制一个字段值；不可序列化的值返回 false（拷贝保留构造时的初值）</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return type.IsValueType == false && Serializable(type);
            if (value is Object o) { result = map.TryGetValue(o, out var c) ? c : o; return true; }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal) return true;
            // Values nested more than 7 levels deep keep the copy's constructed value in this
            // stub, unlike Unity, whose serialization goes 10 levels deep.
            if (typeof(Delegate).IsAssignableFrom(vt) || depth > 7) return false;
            if (vt.IsArray)
            {
                var arr = (Array)value;
                var et = vt.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!TryCopy(arr.GetValue(i), et, map, depth + 1, out var e)) return false;
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                {
                    if (!TryCopy(item, et, map, depth + 1, out var e)) return false;
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            // This stub copies a struct of game code that lacks [Serializable] as a whole value,
            // unlike Unity, which does not serialize such a field and leaves it at its default in
            // the copy.
            if (vt.IsValueType && !IsEngineType(vt) && !vt.IsDefined(typeof(SerializableAttribute), false)) return true;
            if (!Serializable(vt)) return false;
            if (vt.IsValueType && IsEngineType(vt)) return true;
            object obj = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
            CopyFields(value, obj, map, depth + 1);
            result = obj;
            return true;
        }

        /// <summary>像 Unity 反序列化那样：脚本上为 null 的序列化字段里，字符串变成 ""，List/数组变成空的，[Serializable] 类建一个实例</summary>
        internal static void InitSerialized(object obj, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || !Serializable(ft) || f.GetValue(obj) != null) continue;
                    object v;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (!ft.IsAbstract && !ft.IsInterface && !ft.ContainsGenericParameters)
                    {
                        v = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                        InitSerialized(v, depth + 1);
                    }
                    else continue;
                    f.SetValue(obj, v);
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object o) => s_MemberwiseClone.Invoke(o, null);
    }

    public static partial class StandIn
    {
        /// <summary>把物体的 Transform 换成 RectTransform（保留层级和本地变换）</summary>
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.m_Transform is RectTransform have) return have;
            Transform old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            foreach (var c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }
    }
}
