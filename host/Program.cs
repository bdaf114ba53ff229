// 启动程序：代替 Unity 载入第一个场景 "MainMenu"，每个场景载入时搭建它的根对象，然后运行帧并逐行读取输入命令。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game's scripts without the Unity player: Main loads the first scene, then reads one
/// command per input line, and each command drives input or reflection and then advances frames
/// through StandIn, so the scripts react before the next command is read.
/// </summary>
public static class Program
{
    // 各场景里挂着脚本的根对象（按类型名在游戏程序集中查找，类还不在构建里时跳过）
    static readonly Dictionary<string, string[]> sceneRoots = new Dictionary<string, string[]>
    {
        { "MainMenu", new[] { "UI_MainMenu", "UI_UserPanel" } },
        { "GameEditor_", new[] { "GameEditor", "UI_GameEditor", "UI_Tool", "PlaceUnitControl" } },
        { "Game", new[] { "Game", "GameCamera", "UI_Game", "UI_InfoPanel", "UI_InfoInputBox", "UI_GameResourcePanel" } },
        { "Load", new string[0] },
    };

    /// <summary>
    /// Loaded in Start; BuildScene and Call both resolve types through it, so Start must run before
    /// any scene is loaded.
    /// </summary>
    static Assembly game;

    public static int Main(string[] args)
    {
        // The first argument, or "GameData" relative to the working directory, is turned into an
        // absolute path.
        string dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "GameData");
        Start(dataPath);
        Console.WriteLine("[host] scene " + SceneManager.GetActiveScene().name + ", data " + dataPath);

        string line;
        // The loop ends at end of input or on "quit". Blank lines and lines starting with "#" are
        // skipped without echo, and every other line is echoed with "> " so the output pairs each
        // command with its results.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // A failing command only prints its exception type and message, so a wrong path or a
            // parse error does not end the session.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("[host] " + e.GetType().Name + ": " + e.Message); }
        }
        StandIn.Quit();
        Environment.Exit(0); // 像 Unity 的程序那样退出：联机、搜索等线程随进程结束
        // Environment.Exit does not return, so this line only satisfies the int return type.
        return 0;
    }

    // 像 Unity 载入第一个场景那样启动
    public static void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        game = Assembly.Load("Assembly-CSharp");
        StandIn.Init(dataPath, 1280, 720);
        // 像 Unity 的 PC 程序那样，随游戏发布的 StreamingAssets 在数据目录里
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // Only top-level files are copied, and only when missing, so files already in the data
        // directory are kept as they are.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
            if (!File.Exists(Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file))))
                File.Copy(file, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file)));
        // Removing the handler first means calling Start twice does not subscribe it twice and
        // build every root object twice.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("MainMenu");
        // Two frames run before Main reads its first command.
        StandIn.RunFrames(2);
    }

    static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        BuildScene(scene.name);
    }

    static void BuildScene(string name)
    {
        // Every loaded scene gets a camera tagged MainCamera and a canvas, even a scene that is
        // not listed in sceneRoots.
        var camera = StandIn.BuildObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        var canvas = StandIn.BuildObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>(); // 场景里的画布用场景的相机
        string[] roots;
        // Scenes not in sceneRoots get only the camera and the canvas.
        if (!sceneRoots.TryGetValue(name, out roots)) return;
        foreach (string typeName in roots)
        {
            Type type = game.GetType(typeName);
            if (type == null) { Console.WriteLine("[host] " + typeName + " is not in the build"); continue; }
            // A root that another root has already created is not built a second time.
            if (UnityEngine.Object.FindObjectOfType(type) != null) continue; // 已作为别的根对象的一部分搭好（如 UI_GameEditor.tool）
            // Types starting with "UI_" get a RectTransform and are placed under the canvas; the
            // rest stay as root objects. Every root is tagged with its type name.
            bool ui = typeName.StartsWith("UI_");
            var go = ui ? StandIn.BuildObject(typeName, typeof(RectTransform), type) : StandIn.BuildObject(typeName, type);
            go.tag = typeName;
            if (ui) go.transform.SetParent(canvas.transform, false);
        }
    }

    public static void Run(string line)
    {
        // Splitting into at most three parts keeps spaces in the third part: "type Canvas/Name
        // hello world" gives w[1] "Canvas/Name" and rest "hello world". all holds everything after
        // the command word, so click works with paths that contain spaces.
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = w.Length > 2 ? w[2] : "";
        string all = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "frames": for (int n = int.Parse(w[1]); n > 0; n--) { StandIn.RunFrame(); System.Threading.Thread.Sleep(20); } return; // 按游戏的帧时间（0.02 秒）走：服务器和联机的回复在帧之间到达
            // A tap runs two frames, while hold and release run one frame each, so a held key can
            // stay down across several "frames" commands.
            case "key": StandIn.TapKey(Key(w[1])); StandIn.RunFrames(2); return;
            case "hold": StandIn.PressKey(Key(w[1])); StandIn.RunFrame(); return;
            case "release": StandIn.ReleaseKey(Key(w[1])); StandIn.RunFrame(); return;
            case "click": StandIn.Click(Find(all)); StandIn.RunFrame(); return;
            case "type":
                var input = Find(w[1]).GetComponent<InputField>();
                // The text is set and then onEndEdit is invoked with it, as when a user finishes
                // typing.
                input.text = rest;
                input.onEndEdit.Invoke(rest);
                StandIn.RunFrame();
                return;
            case "select": Find(w[1]).GetComponent<Dropdown>().value = int.Parse(w[2]); StandIn.RunFrame(); return;
            case "call": Call(Find(w[1]), rest); StandIn.RunFrame(); return;
            case "mouse": StandIn.SetMousePosition(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0)); StandIn.RunFrame(); return;
            case "link": ClickLink(Find(w[1]).GetComponent<Text>(), w[2]); StandIn.RunFrame(); return;
            case "show": Show(Console.Out); return;
            // Unknown commands only print the command list and advance no frames.
            default: Console.WriteLine("[host] commands: frames N, key|hold|release KEY, click PATH, call PATH METHOD [ARGS], type PATH TEXT, select PATH N, mouse X Y, link PATH HREF, show, quit"); return;
        }
    }

    static KeyCode Key(string name)
    {
        // The key name is matched without regard to case; an unknown name throws, and Main reports
        // the error.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    // 路径：根对象名/子对象/…（包括未激活的对象；同名时取 show 里看得到的激活的那个；名字[N] 是第 N 个（从 0 起）激活的同名子对象）
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // Roots must still exist and match the first path part. They are searched in reverse, so
        // the root created last is tried first. Among all matches, the first one active in the
        // hierarchy wins, and an inactive match is used only when no active one exists.
        var found = StandIn.RootObjects.Where(g => g && g.name == parts[0]).Reverse().SelectMany(g => Walk(g.transform, parts, 1)).ToList();
        var t = found.FirstOrDefault(f => f.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
        if (t == null) throw new ArgumentException("no object " + path);
        return t.gameObject;
    }

    static IEnumerable<Transform> Walk(Transform t, string[] parts, int i)
    {
        if (i == parts.Length) return new[] { t };
        // The greedy group takes everything before the last bracket pair, so "a[1][2]" means name
        // "a[1]" and index 2.
        var m = System.Text.RegularExpressions.Regex.Match(parts[i], @"^(.*)\[(\d+)\]$");
        var same = t.Cast<Transform>().Where(c => c.name == (m.Success ? m.Groups[1].Value : parts[i]));
        // With an index, only children active by themselves are counted: "Item[2]" is the third
        // active child named Item. Without an index, inactive children match as well.
        if (m.Success) same = same.Where(c => c.gameObject.activeSelf).Skip(int.Parse(m.Groups[2].Value)).Take(1);
        return same.SelectMany(c => Walk(c, parts, i + 1));
    }

    // 把鼠标放到超链接 <a href=HREF> 的第一个字上（文字按字号每字一格、自动换行排开）并点击
    static void ClickLink(Text text, string href)
    {
        // When the link text is not present, IndexOf gives -1, Substring throws, and Main reports
        // the error.
        string before = text.text.Substring(0, text.text.IndexOf("<a href=" + href + ">"));
        // Tags are removed before counting, so only visible characters before the link set its
        // position.
        int at = System.Text.RegularExpressions.Regex.Replace(before, "<[^>]*>", "").Length;
        Rect r = text.rectTransform.rect;
        float size = text.fontSize > 0 ? text.fontSize : 14;
        // For example, width 300 and font size 20 give 15 characters per line, so character 17 is
        // in column 2 of row 1: x = xMin + 50 and y = yMax − 30, in local space, before
        // TransformPoint.
        int perLine = Mathf.Max(1, (int)(r.width / size));
        StandIn.SetMousePosition(text.transform.TransformPoint(new Vector3(r.xMin + (at % perLine + 0.5f) * size, r.yMax - (at / perLine + 0.5f) * size, 0)));
        StandIn.Click(text.gameObject);
    }

    // 像预制体上的按钮那样调用脚本的公共方法
    static void Call(GameObject go, string text)
    {
        // The first word is the method name and the rest are its arguments. Methods are matched by
        // name and argument count only; the first component with a match is used, and static
        // methods are invoked without a target.
        string[] w = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string[] args = w.Skip(1).ToArray();
        foreach (var mb in go.GetComponents<MonoBehaviour>())
        {
            var method = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == w[0] && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            var ps = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                values[i] = ps[i].ParameterType.IsEnum ? Enum.Parse(ps[i].ParameterType, args[i])
                    : typeof(Component).IsAssignableFrom(ps[i].ParameterType) ? Find(args[i]).GetComponent(ps[i].ParameterType)  // 组件参数按路径找，如检视面板里拖进去的对象
                    : Convert.ChangeType(args[i], ps[i].ParameterType);
            var result = method.Invoke(method.IsStatic ? null : mb, values);
            // A non-null return value is printed; void and null results print nothing.
            if (result != null) Console.WriteLine("[host] " + result);
            return;
        }
        throw new ArgumentException("no method " + text + " on " + go.name);
    }

    // 打印激活的界面：每个激活对象按深度缩进，带上文本、输入框、开关和下拉框的状态
    public static void Show(TextWriter o)
    {
        o.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Roots are copied to a list before printing starts, and only roots that are active by
        // themselves are printed.
        foreach (var root in StandIn.RootObjects.ToList())
            if (root && root.activeSelf) Show(o, root.transform, 0);
    }

    static void Show(TextWriter o, Transform t, int depth)
    {
        // Each depth level adds two spaces of indent, and line breaks inside text are shown as
        // "\n" to keep each object on one line.
        string s = new string(' ', depth * 2) + t.name;
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) s += " \"" + text.text.Replace("\n", "\\n") + "\"";
        var input = t.GetComponent<InputField>();
        if (input != null) s += " [input: " + input.text + "]";
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null) s += toggle.isOn ? " [on]" : " [off]";
        var dropdown = t.GetComponent<Dropdown>();
        // The dropdown's state is shown only when its value is a valid index into its options.
        if (dropdown != null && dropdown.options.Count > dropdown.value) s += " [" + dropdown.value + ": " + dropdown.options[dropdown.value].text + "]";
        var slider = t.GetComponent<Slider>();
        if (slider != null) s += " [slider: " + slider.value + "]";
        if (t.GetComponent<Button>() != null) s += " (button)";
        o.WriteLine(s);
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            // Inactive children are left out together with their whole subtree.
            if (child.gameObject.activeSelf) Show(o, child, depth + 1);
        }
    }
}
