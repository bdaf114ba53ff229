// Unity 替身 (stand-in): not the real engine.
// 预制体来自 Resources/prefabs.txt（每行 "路径: 根物体上的组件类型, … | 列表字段=资源路径,…"；不带 '/' 的键是类型名：
// 搭建时加上这个类型的地方都再带上列出的组件，"| 字段=…" 在补完字段后装上，值可以是同一组件的字段名；"类型名.字段" 的键：
// 这个字段补上的子物体再带上列出的组件）；图片、声音、字体是以路径命名的空白占位资源，LoadAll 的图片按 Resources/sprites.txt
// 的路径列表给出；文字资源读 Resources 下的 .txt 文件
#pragma warning disable SYSLIB0050 // NotSerialized 是 [NonSerialized] 的标记
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        const int MaxFieldDepth = 4;
        static Dictionary<string, string[]> s_List;
        static readonly Dictionary<string, string[]> s_Assets = new Dictionary<string, string[]>();
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static void Reset() { s_Cache.Clear(); s_List = null; }

        static Dictionary<string, string[]> List
        {
            get
            {
                if (s_List != null) return s_List;
                s_List = new Dictionary<string, string[]>();
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", "prefabs.txt");
                if (!File.Exists(file)) return s_List;
                foreach (var raw in File.ReadAllLines(file))
                {
                    int hash = raw.IndexOf('#');
                    string line = (hash >= 0 ? raw.Substring(0, hash) : raw).Trim();
                    int colon = line.IndexOf(':');
                    if (colon <= 0) continue;
                    var parts = line.Substring(colon + 1).Split('|');
                    var types = parts[0].Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    s_List[line.Substring(0, colon).Trim()] = types;
                    if (parts.Length > 1) s_Assets[line.Substring(0, colon).Trim()] = parts[1].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return s_List;
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "sprites.txt");
            string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            // The listed paths come from sprites.txt for any T, unlike Unity, which returns the
            // assets of type T actually stored under the folder.
            return Array.ConvertAll(Array.FindAll(lines, l => l.StartsWith(path + "/")), l => Load<T>(l.Trim()));
        }

        public static Object Load(string path, Type type)
        {
            if (s_Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            Object result = Create(path, type);
            if (result != null) s_Cache[(path, type)] = result;
            return result;
        }

        static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject))
            {
                // Prefabs come from the lines of prefabs.txt rather than from asset files, and a
                // path with no line gives null, as a missing prefab does in Unity.
                if (!List.TryGetValue(path, out var typeNames)) return null;
                GameObject go;
                StandIn.s_Building++;
                try { go = Build(name, Array.ConvertAll(typeNames, FindType)); SetAssets(go, path); }
                finally { StandIn.s_Building--; }
                return go;
            }
            if (type == typeof(TextAsset))
            {
                // Only a .txt file under Resources is read here, whereas Unity also loads other
                // text formats such as .json or .bytes as a TextAsset.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { m_Name = name, text = File.ReadAllText(file) } : null;
            }
            Object asset;
            // Any path asked for as a sprite or another asset type gives a blank placeholder named
            // after the path and never null, unlike Unity, which returns null when no such asset
            // exists.
            if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(64, 64) { m_Name = name }, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.m_Name = name;
            return asset;
        }

        /// <summary>组件类型按简单类名在所有已加载的程序集里找；找不到返回 null（跳过）</summary>
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var c in types)
                    if (c != null && c.Name == name && typeof(Component).IsAssignableFrom(c) && !c.IsAbstract) { t = c; break; }
                if (t != null) break;
            }
            return s_Types[name] = t;
        }

        static bool IsUI(Type t)
        {
            if (t == typeof(RectTransform) || t == typeof(Canvas)) return true;
            for (; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI" || t.Namespace == "UnityEngine.EventSystems") return true;
            return false;
        }

        /// <summary>搭一个预制体（资源状态）：根上的组件，再给空的序列化组件字段补上以字段命名的子物体</summary>
        internal static GameObject Build(string name, Type[] components)
        {
            var go = new GameObject(name);
            if (Array.Exists(components, c => c != null && IsUI(c))) StandIn.MakeRect(go);
            foreach (var t in components)
                if (t != null) Add(go, t);
            // Empty serialized component fields get generated children or shared references here,
            // whereas in Unity such fields hold only what the saved prefab stored and stay null
            // otherwise.
            FillFields(go, 0);
            return go;
        }

        /// <summary>加上组件，以及列表里这个类型名那行列出的、场景/预制体里与它同在的组件</summary>
        static Component Add(GameObject go, Type t)
        {
            var c = go.GetComponent(t) ?? go.AddComponent(t);
            if (List.TryGetValue(t.Name, out var extras))
                foreach (var e in Array.ConvertAll(extras, FindType))
                    if (e != null && go.GetComponent(e) == null) go.AddComponent(e);
            return c;
        }

        /// <summary>"字段=值,值"（字段可为 "子字段.成员"）：根上组件的列表/数组字段装上这些值（单值字段装上一个值），资源类型的值是该路径的（占位）资源，其余按文字构造</summary>
        static void SetAssets(GameObject go, string path)
        {
            if (!s_Assets.TryGetValue(path, out var entries)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var entry in entries)
            {
                string[] kv = entry.Split('='), names = kv[0].Split('.'), values = kv[1].Split(',');
                foreach (object c in go.m_Components)
                {
                    object target = c;
                    for (int i = 0; i < names.Length - 1 && target != null; i++)
                        target = target.GetType().GetField(names[i], flags)?.GetValue(target);
                    var f = target?.GetType().GetField(names[names.Length - 1], flags);
                    var p = target?.GetType().GetProperty(names[names.Length - 1]);
                    Type ft = f?.FieldType ?? p?.PropertyType;
                    if (ft == null) continue;
                    // 单个值（如 autoSelect=False）：按文字转换
                    if (!ft.IsArray && !ft.IsGenericType) { object one = Convert.ChangeType(kv[1], ft); if (f != null) f.SetValue(target, one); else p.SetValue(target, one); continue; }
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    var array = Array.CreateInstance(et, values.Length);
                    for (int i = 0; i < values.Length; i++)
                        array.SetValue(typeof(Object).IsAssignableFrom(et) ? Ref(target, values[i], et) ?? Load(values[i], et) : Activator.CreateInstance(et, values[i]), i);
                    object value = ft.IsArray ? array : Activator.CreateInstance(ft, array);
                    if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
                }
            }
        }

        /// <summary>值是组件上另一个字段名时指向那个字段的物体（如面板数组列出自己的子面板）</summary>
        static GameObject Ref(object target, string name, Type et)
        {
            var v = et == typeof(GameObject) ? target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(target) : null;
            return (v as Component)?.gameObject;
        }

        static void FillFields(GameObject go, int depth)
        {
            if (depth > MaxFieldDepth) return;
            foreach (var c in go.m_Components.ToArray())
            {
                // 替身自己的组件（如 ScrollRect 的 content）在最深一层也补上，游戏脚本的字段只补到 MaxFieldDepth 层
                if (c is Transform || (depth == MaxFieldDepth && c.GetType().Assembly != typeof(Resources).Assembly)) continue;
                foreach (var f in PrefabFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) is Object existing && existing) continue;
                    // 场景里已有这个类型的根物体（主机以类型名作标签）：像场景文件一样引用它，不另补一个
                    var root = typeof(Component).IsAssignableFrom(ft) ? GameObject.FindWithTag(ft.Name) : null;
                    if (root != null && root.GetComponent(ft) != null) { f.SetValue(c, root.GetComponent(ft)); continue; }
                    // 自身类型的字段（如树节点的父节点）指向别的物体，留空
                    if (ft.IsAssignableFrom(c.GetType())) continue;
                    // 上层物体或上层的字段里已有这个脚本（场景里共用同一个，如 UI_Tool.oe 与 UI_GameEditor.oe、子物体指回单位）：引用它
                    var shared = ft.Assembly != typeof(Resources).Assembly ? Shared(go.m_Transform, ft) : null;
                    if (shared != null) { f.SetValue(c, shared); continue; }
                    // 最深一层不建字段补不上的游戏脚本（Unity 里就是空引用）
                    if (depth + 1 == MaxFieldDepth && ft.Assembly != typeof(Resources).Assembly && typeof(Component).IsAssignableFrom(ft) && PrefabFields(ft).GetEnumerator().MoveNext()) continue;
                    var child = new GameObject(f.Name);
                    if (go.m_Transform is RectTransform || IsUI(ft)) StandIn.MakeRect(child);
                    child.m_Transform.SetParent(go.m_Transform, false);
                    object value = ft == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(ft) ? child.m_Transform : (object)Add(child, ft);
                    if (List.TryGetValue(c.GetType().Name + "." + f.Name, out var extras))
                        foreach (var e in Array.ConvertAll(extras, FindType))
                            if (e != null && child.GetComponent(e) == null) child.AddComponent(e);
                    f.SetValue(c, value);
                    FillFields(child, depth + 1);
                }
                SetAssets(go, c.GetType().Name);
            }
        }

        static Component Shared(Transform t, Type ft)
        {
            for (var p = t; p != null; p = p.m_Parent)
            {
                if (p.gameObject.GetComponent(ft) is Component own) return own;
                if (p != t) foreach (var child in p.m_Children)
                    if (child.gameObject.GetComponent(ft) is Component sc) return sc;
            }
            return null;
        }

        /// <summary>公有或 [SerializeField] 的、GameObject / Transform / 可添加的组件类型的字段</summary>
        static IEnumerable<FieldInfo> PrefabFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform)
                        || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)))
                        yield return f;
                }
        }
    }
}
