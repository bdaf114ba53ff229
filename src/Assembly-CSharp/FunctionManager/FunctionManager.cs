/*
 * Collects trigger-callable members by reflection and also hosts a set of built-in trigger
 * actions. On the first GetInstance call, the constructor scans the executing assembly for classes
 * tagged with FunctionClassInfoAttribute. LoadType files each of those classes under the
 * categories "A", "E" and "R", and TypeSort reorders each category by a fixed priority array.
 * LoadFunctionInfo then wraps each tagged member of every class as a FunctionInfo. The static
 * lookups treat "C" as "R" and search those lists by declaring type and name. The tagged static
 * methods below act on units, the camera, timers, sounds and the globals in
 * EventManager.varDataDic.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 触发器函数管理器,负责搜集包括自己编写的逻辑函数
/// </summary>
public class FunctionManager
{
    /// <summary>
    /// Shared manager created lazily by GetInstance; its constructor runs the whole reflection
    /// scan, so only the first call pays that cost and later calls reuse the built lists.
    /// </summary>
    private static FunctionManager instance;
    private static XTween.D_OnRunEnd df;
    /// <summary>
    /// 存储了程序中所有提供为触发器函数的函数的类型
    /// </summary>
    private List<Type> typeList = new List<Type>();
    /// <summary>
    /// 将typeList分类为 A E R三个类型
    /// </summary>
    private Dictionary<string, List<Type>> typeDic = new Dictionary<string, List<Type>>();
    /// <summary>
    /// 方法信息按A E R分类
    /// </summary>
    private Dictionary<string, List<MethodInfo>> methodInfoDic = new Dictionary<string, List<MethodInfo>>();
    /// <summary>
    /// Final per-category lists of FunctionInfo wrappers keyed "A", "E" and "R"; the public lookups
    /// copy from these, and their order follows the sorted typeDic lists.
    /// </summary>
    private Dictionary<string, List<FunctionInfo>> functionInfoDic = new Dictionary<string, List<FunctionInfo>>();
    ////枚举顺序 如果添加了函数让他不方便,在这里面改类型顺序即可
    private Type[] eventSort = { typeof(Game), typeof(Unit) };
    /// <summary>
    /// Priority orders used by TypeSort: collected types listed here move to the front of their
    /// category in this order, and collected types not listed end up after them.
    /// </summary>
    private Type[] actionSort = {
                                    typeof(ActionFunction),
                                    typeof(Unit), typeof(UnitGroup), typeof(VarManager), typeof(Game),
                                    typeof(UI_FloatingText), typeof(UI_InfoPanel), typeof(UI_InfoPanel.UI_TextInfo), typeof(UI_InfoBox),
                                    typeof(UI_SelectBoxPanel), typeof(UI_SelectBox), typeof(Timer), typeof(UI_TimerWindow),
                                    typeof(Player), typeof(PlayerGroup), typeof(Level), typeof(GameResourceManager), typeof(UI_DialogBox), typeof(MusicManager),
                                    typeof(GameCamera),
                                    typeof(TriggerData), typeof(ItemData), typeof(Skill), typeof(SK_PlayerControl), typeof(SK_ItemControl)
        , typeof(SK_UnitAttribute), typeof(InteractiveSkill), typeof(SystemFunction)
                                };
    private Type[] returnSort = { typeof(ConditionFunction), typeof(VarManager) };
    /// <summary>
    /// The keys must exist before LoadType and LoadFunctionInfo index typeDic and functionInfoDic
    /// by "A", "E" and "R", or those lookups would throw.
    /// </summary>
    private FunctionManager()
    {
        typeDic.Add("A", new List<Type>());
        typeDic.Add("E", new List<Type>());
        typeDic.Add("R", new List<Type>());

        functionInfoDic.Add("A", new List<FunctionInfo>());
        functionInfoDic.Add("E", new List<FunctionInfo>());
        functionInfoDic.Add("R", new List<FunctionInfo>());
        //获取当前执行的程序集
        Assembly assembly = Assembly.GetExecutingAssembly();
        Type[] types = assembly.GetTypes();//获取此程序集中定义的类型
        for (int i = 0; i < types.Length; i++)
        {
            // The false argument ignores inherited attributes, so a class is collected only if it
            // carries FunctionClassInfoAttribute itself; a subclass of a tagged class is skipped
            // unless it is tagged too.
            FunctionClassInfoAttribute[] attrs = (FunctionClassInfoAttribute[])types[i].GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
            //搜集类上的属性
            if (attrs != null && attrs.Length > 0)
            {
                typeList.Add(types[i]);
            }
        }

        ////载入加载了标记的类型

        LoadType();


        // Sorting has to run after LoadType has filled the lists and before LoadFunctionInfo reads
        // them, because the FunctionInfo order copies the type order.
        TypeSort("A");
        TypeSort("E");
        TypeSort("R");

        LoadFunctionInfo("A");
        LoadFunctionInfo("E");
        LoadFunctionInfo("R");
    }

    public static void UnknownFunction()
    {

    }

    /// <summary>
    /// 函数进行排序，以达到一定的规则的排序
    /// </summary>
    private void TypeSort(string typeName)
    {
        List<Type> list = typeDic[typeName];
        Type[] sortArray = null;
        if (typeName == "E")
        {
            sortArray = eventSort;
        }
        else if (typeName == "A")
        {
            sortArray = actionSort;
        }
        else if (typeName == "R")
        {
            sortArray = returnSort;
        }
        // An unknown category name leaves the list untouched.
        if (sortArray == null)
        {
            return;
        }
        // Swap-based partial sort: for each priority type in turn, its first match in the list is
        // swapped into slot n and n advances. Example with eventSort {Game, Unit} and list [Unit,
        // Game, X]: Game is found at index 1 and swapped to 0, giving [Game, Unit, X] with n=1.
        // Unit is then found at 1 and swapped with itself, giving n=2. A priority type missing
        // from the list leaves n unchanged.
        for (int i = 0, n = 0; i < sortArray.Length; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (sortArray[i] == list[j])
                {
                    Type temp = list[n];
                    list[n++] = list[j];
                    list[j] = temp;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 加载类型
    /// </summary>
    private void LoadType()
    {
        for (int i = 0; i < typeList.Count; i++)
        {
            Type type = typeList[i];
            // Per-class flags: each class is added at most once to each category, however many
            // tagged members it has, but it can still land in several categories.
            bool isE = false, isA = false, isR = false;
            // Fallback category for methods whose FunctionInfoAttribute Type is empty or null,
            // read from the class attribute that every class in typeList carries.
            string def = "A";
            FunctionClassInfoAttribute[] classAttributes = (FunctionClassInfoAttribute[])type.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
            if (classAttributes != null && classAttributes.Length > 0)
            {
                def = classAttributes[0].Type;
            }

            MethodInfo[] mi = type.GetMethods(bf);
            for (int j = 0; j < mi.Length; j++)
            {
                //运行过以下的代码则直接进入下一个循环，防止 A E R 分类重复

                FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])mi[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                // Order of checks for a tagged method. A tag of "A" on a name without "Get" gives
                // A. Otherwise a tag of "R", or a name containing "Get" anywhere, gives R; this
                // includes an "E" tag on a Get name. Otherwise a tag of "E" gives E. An empty or
                // null tag falls back to def. A method whose category is already set drops through
                // checks it cannot match and adds nothing.
                if (attrs != null && attrs.Length > 0)
                {
                    //命名带有Get前缀的也可以认为有返回值
                    if (!isA && attrs[0].Type == "A" && !mi[j].Name.Contains("Get"))
                    {
                        typeDic["A"].Add(type);
                        isA = true;
                        continue;
                    }
                    else
                    {
                        if (!isR && (attrs[0].Type == "R" || mi[j].Name.Contains("Get")))
                        {
                            typeDic["R"].Add(type);
                            isR = true;
                            continue;
                        }
                    }

                    //上面两个条件不成立，继续判断是否有事件的标记
                    if (!isE && attrs[0].Type == "E")
                    {
                        typeDic["E"].Add(type);
                        isE = true;
                        continue;
                    }

                    // 如果类型为空
                    if (attrs[0].Type == string.Empty || attrs[0].Type == null)
                    {
                        // With an empty tag, a def of "E" or "A" picks that category through the
                        // else-if, and a def of "R" is checked on its own; any other def adds
                        // nothing.
                        if (!isE && def == "E")
                        {
                            typeDic["E"].Add(type);
                            isE = true;
                        }
                        else if (!isA && def == "A")
                        {
                            typeDic["A"].Add(type);
                            isA = true;
                        }
                        if (!isR && def == "R")
                        {
                            typeDic["R"].Add(type);
                            isR = true;
                        }
                    }
                }
            }

            // Any tagged event puts the class in E, and any tagged field puts it in R, whatever
            // the attribute's Type says.
            EventInfo[] ei = type.GetEvents(bf);
            for (int j = 0; j < ei.Length; j++)//事件
            {
                FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])ei[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                if (!isE && attrs != null && attrs.Length > 0)
                {
                    typeDic["E"].Add(type);
                    isE = true;
                }
            }

            FieldInfo[] fi = type.GetFields(bf);
            for (int j = 0; j < fi.Length; j++)//变量
            {
                FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])fi[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                if (!isR && attrs != null && attrs.Length > 0)
                {
                    typeDic["R"].Add(type);
                    isR = true;
                }
            }

        }
    }

    /// <summary>
    /// Wraps the members of one category's sorted types as FunctionInfo. It re-applies LoadType's
    /// rules member by member, so a class listed in several categories contributes to each list
    /// only the members whose tag matches typeName.
    /// </summary>
    private void LoadFunctionInfo(string typeName)
    {
        List<Type> list = typeDic[typeName];
        List<FunctionInfo> funcInfoList = functionInfoDic[typeName];
        for (int i = 0; i < list.Count; i++)
        {
            Type type = list[i];
            string def = "A";
            FunctionClassInfoAttribute[] classAttributes = (FunctionClassInfoAttribute[])type.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
            if (classAttributes != null && classAttributes.Length > 0)
            {
                def = classAttributes[0].Type;
            }

            MethodInfo[] mi = type.GetMethods(bf);
            for (int j = 0; j < mi.Length; j++)
            {
                FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])mi[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {

                    if (attrs[0].Type == null || attrs[0].Type == string.Empty)
                    {
                        // An untagged method takes the class default here, so the checks below
                        // compare against "A", "E" or "R" rather than an empty value.
                        attrs[0].Type = def;
                    }
                    // A name containing "Get" blocks the A path and qualifies the method for R
                    // whatever its tag; otherwise the tag must equal typeName.
                    if (attrs[0].Type == "A" && !mi[j].Name.Contains("Get") && typeName == "A")
                    {
                        functionInfoDic["A"].Add(new FunctionInfo(mi[j]));
                    }
                    else
                    {
                        if (attrs[0].Type == "R" || mi[j].Name.Contains("Get"))
                        {
                            if (typeName == "R")
                            {
                                functionInfoDic["R"].Add(new FunctionInfo(mi[j]));
                                continue;
                            }
                        }
                        if (attrs[0].Type == "E" && typeName == "E")
                        {
                            functionInfoDic["E"].Add(new FunctionInfo(mi[j]));
                        }
                    }
                }
            }



            // Tagged events are wrapped only for E and tagged fields only for R, matching the
            // reasons LoadType put the class into those categories.
            if (typeName == "E")
            {
                EventInfo[] ei = type.GetEvents(bf);
                for (int j = 0; j < ei.Length; j++)//事件
                {
                    FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])ei[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                    {
                        functionInfoDic["E"].Add(new FunctionInfo(ei[j]));
                    }
                }
            }

            if (typeName == "R")
            {
                FieldInfo[] fi = type.GetFields(bf);
                for (int j = 0; j < fi.Length; j++)//变量
                {
                    FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])fi[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                    {
                        functionInfoDic["R"].Add(new FunctionInfo(fi[j]));
                    }
                }
            }


        }
    }
    /// <summary>
    /// Placeholders returned by GetErrorFunctionInfo; they carry FunctionClassInfoAttribute instead
    /// of FunctionInfoAttribute, so the member scans never add them to the lists.
    /// </summary>
    [FunctionClassInfo(Name = "错误的事件")]
    public static void ErrorEvent() { }
    [FunctionClassInfo(Name = "错误的条件")]
    public static void ErrorCondition() { }
    [FunctionClassInfo(Name = "错误的动作")]
    public static void ErrorAction() { }

    /// <summary>
    /// Files tagged methods of a category's types into methodInfoDic by each method's own tag, and
    /// puts methods with any other tag into the list for typeName. Unlike LoadType and
    /// LoadFunctionInfo, it ignores the "Get" rule and the class default.
    /// </summary>
    private void LoadMethods(string typeName)
    {
        List<Type> list = typeDic[typeName];
        //使用A E R存储各类型列表
        List<MethodInfo> mlist = methodInfoDic[typeName];
        for (int i = 0; i < list.Count; i++)
        {
            Type type = list[i];
            MethodInfo[] mi = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            for (int j = 0; j < mi.Length; j++)
            {
                FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])mi[j].GetCustomAttributes(typeof(FunctionInfoAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    if (attrs[0].Type == "A")
                    {
                        methodInfoDic["A"].Add(mi[j]);
                    }
                    else if (attrs[0].Type == "R")
                    {
                        methodInfoDic["R"].Add(mi[j]);
                    }
                    else if (attrs[0].Type == "E")
                    {
                        methodInfoDic["E"].Add(mi[j]);
                    }
                    else
                    {
                        mlist.Add(mi[j]);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The first call builds the manager and runs the reflection scan; every later call returns
    /// that same object.
    /// </summary>
    public static FunctionManager GetInstance()
    {
        if (instance == null)
        {
            instance = new FunctionManager();
        }
        return instance;
    }
    /// <summary>
    /// 获取函数类型信息
    /// </summary>
    /// <param name="typeName">
    ///  ||| A为动作类型，E为事件类型，C为条件类型 |||
    /// </param>
    /// <returns></returns>
    public static FunctionInfo[] GetFunctionInfos(string typeName)
    {
        // "C" is accepted as an alias of "R". The result is a new array, so changing it does not
        // touch the stored list; an unknown category returns null.
        if (typeName == "C") { typeName = "R"; }
        if (!GetInstance().functionInfoDic.ContainsKey(typeName))
        {
            return null;
        }
        return GetInstance().functionInfoDic[typeName].ToArray();
    }
    public static MethodInfo[] GetMethods(string typeName)
    {
        if (typeName == "C") { typeName = "R"; }
        // Returns null when methodInfoDic has no list under the category key.
        if (!GetInstance().methodInfoDic.ContainsKey(typeName))
        {
            return null;
        }
        return GetInstance().methodInfoDic[typeName].ToArray();
    }

    public static FunctionInfo GetErrorFunctionInfo(string typeName)
    {
        // Each call builds a new FunctionInfo around the matching placeholder; "C" reaches the
        // condition placeholder through "R", and any other category gives null.
        if (typeName == "C") { typeName = "R"; }
        MethodInfo info;
        if (typeName == "E")
        {
            info = typeof(FunctionManager).GetMethod("ErrorEvent", bf);
            return new FunctionInfo(info);
        }
        else if (typeName == "R")
        {
            info = typeof(FunctionManager).GetMethod("ErrorCondition", bf);
            return new FunctionInfo(info);
        }
        else if (typeName == "A")
        {
            info = typeof(FunctionManager).GetMethod("ErrorAction", bf);
            return new FunctionInfo(info);
        }
        return null;
    }
    /// <summary>
    /// 在函数管理器的函数列表里面找到需要的函数
    /// </summary>
    /// <param name="typeName">
    /// ||| A为动作类型，E为事件类型，C为条件类型 |||
    /// </param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static FunctionInfo GetFunctionInfo(string typeName, string declaringType, string name)
    {
        if (typeName == "C") { typeName = "R"; }
        FunctionInfo[] infos = GetFunctionInfos(typeName);
        // Linear search in sorted type order, so the first match wins. A null declaringType
        // matches any class, so a bare name resolves to whichever class comes first. The declaring
        // type is compared through Type.ToString(), which is the full name including any
        // namespace.
        for (int i = 0; i < infos.Length; i++)
        {
            if (infos[i].DeclaringType.ToString() == declaringType || declaringType == null)
            {
                if (infos[i].Name == name)
                {
                    return infos[i];
                }
            }
        }

        // When nothing matches, the missing name is logged and null is returned instead of
        // throwing.
        Debug.LogError("使用了一个未知的函数 - " + name);
        return null;

    }

    /// <summary>
    /// Rewrites one specific pair in place: EventFunctionManager with GameStart becomes Game with
    /// E_GameStart. Every other pair passes through unchanged.
    /// </summary>
    public static void Compatible(ref string declaringType, ref string name)
    {
        if (declaringType == typeof(EventFunctionManager).Name && name == "GameStart")
        {
            declaringType = typeof(Game).Name;
            name = "E_GameStart";
        }
    }
    /// <summary>
    /// Public static and instance members declared on the type itself. DeclaredOnly leaves out
    /// inherited members, so a subclass yields only what it declares. As a static initializer, it
    /// is set when the class is first used, before GetInstance constructs the instance.
    /// </summary>
    private static BindingFlags bf = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    #region 游戏基础函数
    [FunctionInfoAttribute(Name = "空函数", Explain = "不会执行任何操作")]
    public static void None() { }

    [FunctionInfoAttribute(Name = "注释", Text = "——————·——————", Explain = "你可以输入一段文本用于注释,不会执行任何操作")]
    public static void Comment(string value) { }

    [FunctionInfoAttribute(Name = "如果条件成立则运行Then否则运行Else", Text = "如果条件成立则运行Then否则运行Else")]
    public static void If_Then_Else(ConditionDataArray c, ActionDataArray t, ActionDataArray e)
    {
        // c is evaluated once, and exactly one of the two action lists runs.
        if (c.CheckingCondition())
        {
            t.Run();
        }
        else
        {
            e.Run();
        }
    }

    [FunctionInfoAttribute(Name = "循环整数A做动作", Text = "For循环( 从下标·开始到下标·)")]
    [VarDataDefaultValue(Index = 0, Value = 0)]
    [VarDataDefaultValue(Index = 1, Value = 10)]
    public static void For_A(int startIndex, int endIndex, ActionDataArray a)
    {
        // EventManager.integerA is the shared counter the actions can read. Start 0 and end 10 run
        // a ten times with 0..9; start 10 and end 0 count down through 10..1. Equal bounds take
        // the else branch and run nothing. If no action changes the counter, it equals endIndex
        // afterwards.
        if (startIndex < endIndex)
        {
            EventManager.integerA = startIndex;
            while (EventManager.integerA < endIndex)
            {
                a.Run();
                EventManager.integerA++;
            }
        }
        else
        {
            EventManager.integerA = startIndex;
            while (EventManager.integerA > endIndex)
            {
                a.Run();
                EventManager.integerA--;
            }
        }
    }

    [FunctionInfoAttribute(Name = "While循环", Text = "While循环(运行动作直到条件不成立)", Explain = "不建议初学者使用该函数，否则很容易造成死循环！")]
    public static void While(ConditionDataArray cda, ActionDataArray ada)
    {
        // Count rises before the limit check, so ada runs at most 99 times even when the condition
        // stays true; on the hundredth true check the loop breaks without running.
        int count = 0;

        while (cda.CheckingCondition())
        {
            count++;
            if (count >= 100)
            {
                break;
            }

            ada.Run();
        }
    }

    [FunctionInfoAttribute(Name = "设置全局变量", Text = "设置一个全局变量，类型为·，名字为·，值为·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetVariable(VariableType type, VariableName name, VarData value)
    {
        // Adds the global under name.value or overwrites an existing one; the value is evaluated
        // here through Get(false) and that result is stored.
        if (!EventManager.varDataDic.ContainsKey(name.value))
        {
            EventManager.varDataDic.Add(name.value, value.Get(false));
        }
        else
        {
            EventManager.varDataDic[name.value] = value.Get(false);
        }
    }


    [FunctionInfoAttribute(Name = "内部计时器", Text = "开启一个计时器，每隔·秒运行一次动作。总共运行·次", Explain = "如果运行次数小于0则代表无限")]
    [VarDataDefaultValue(Index = 0, Value = 0.03f)]
    [VarDataDefaultValue(Index = 1, Value = -1)]
    public static void InteriorTimer(float time, int runNumber, ActionDataArray a)
    {
        // Zero runs creates no timer. A positive count limits the timer to that many runs, and any
        // negative count makes it loop, so the defaults -1 and 0.03 s give an endless timer.
        if (runNumber == 0) { return; }
        Timer t = Timer.Create(null, time);
        if (runNumber > 0)//计数执行
        {
            t.runNumber = runNumber;
        }
        else
        {
            t.isLoop = true;
        }
        t.runFunctionDataArray = a;
    }

    [FunctionInfoAttribute(Name = "选取单位组内单位做动作", Text = "选取·运行动作")]
    public static void SelectUnitGroupRunAction(Unit[] unitGroup, ActionDataArray action)
    {
        if (unitGroup != null)
        {
            for (int i = 0; i < unitGroup.Length; i++)
            {
                // Each unit is placed in FunctionVar.selectUnit before the actions run, so the
                // actions read the current unit there; afterwards it still holds the last unit. A
                // null group does nothing.
                FunctionVar.selectUnit = unitGroup[i];
                action.Run();
            }
        }
    }
    #endregion

    #region Skill

    [FunctionInfoAttribute(Name = "设置技能属性", Text = "设置·的·属性为·")]
    public static void Skill_SetAttribute(Skill sk, EnumValue ev, VarData vd)
    {
    }

    #endregion

    #region Unit

    [FunctionInfoAttribute(Name = "创建单位", Text = "创建一个·在·", Explain = "在场景中创建出一个物体")]
    public static Unit Unit_Create(UnitData unitData, Vector2 pos)
    {
        // A null UnitData returns null instead of creating anything.
        if (unitData == null) { return null; }
        Unit u = Unit.Create(unitData, pos, null);
        return u;
    }

    [FunctionInfoAttribute(Name = "创建单位并且移动", Text = "创建一个·在·，并且移动到·，完成所需·秒，开始时面向目标点·结束后删除·", Explain = "你可以用这个函数来创建弹幕玩_(:3」∠)_")]
    [VarDataDefaultValue(Index = 3, Value = 0)]
    [VarDataDefaultValue(Index = 4, Value = true)]
    public static void Unit_CreateAndMove(UnitData unitData, Vector2 pos, Vector2 moveToPos, float time, bool autoRotate, bool moveEndDelete = true)
    {
        // If creation returns null, Unit_Move's own check turns this into a no-op. Deletion at the
        // end is the default here, unlike in Unit_Move.
        Unit_Move(Unit_Create(unitData, pos), moveToPos, time, autoRotate, moveEndDelete);
    }



    [FunctionInfoAttribute(Name = "设置单位缩放", Text = "设置·的缩放为·")]
    public static void Unit_SetScale(Unit unit, float scale)
    {
        // Unity's bool conversion treats both null and destroyed units as missing. Only x and y
        // change, and z keeps its value.
        if (!unit)
            return;
        Vector3 s = unit.transform.localScale;
        s.x = scale;
        s.y = scale;

        unit.transform.localScale = s;

    }
    [FunctionInfoAttribute(Name = "设置单位缩放_X轴", Text = "设置·的X轴缩放为·")]
    public static void Unit_SetScale_X(Unit unit, float scale)
    {
        if (!unit)
            return;
        Vector3 s = unit.transform.localScale;
        s.x = scale;
        unit.transform.localScale = s;
    }
    [FunctionInfoAttribute(Name = "设置单位缩放_Y轴", Text = "设置·的Y轴缩放为·")]
    public static void Unit_SetScale_Y(Unit unit, float scale)
    {
        if (!unit)
            return;
        Vector3 s = unit.transform.localScale;
        s.y = scale;
        unit.transform.localScale = s;
    }

    [FunctionInfoAttribute(Name = "设置单位坐标", Text = "设置·的坐标为·")]
    public static void Unit_SetPos(Unit unit, Vector2 pos)
    {
        if (!unit)
            return;
        // Assigning a Vector2 sets z to 0, so this also resets the depth that Unit_SetDepth
        // controls.
        unit.transform.position = pos;
    }

    [FunctionInfoAttribute(Name = "设置单位深度", Text = "设置·的深度为·")]
    public static void Unit_SetDepth(Unit unit, float depth)
    {
        if (!unit)
            return;
        // Depth here is the z coordinate; x and y are kept.
        Vector3 pos = unit.transform.position;
        pos.z = depth;
        unit.transform.position = pos;
    }

    [FunctionInfoAttribute(Name = "设置单位旋转_固定值", Text = "设置·的旋转角度为·")]
    public static void Unit_SetRotate_Z(Unit unit, float angle)
    {
        // Replaces only the z Euler angle, leaving x and y rotation as they are.
        Vector3 v3 = unit.transform.eulerAngles;
        v3.z = angle;
        unit.transform.eulerAngles = v3;
    }

    [FunctionInfoAttribute(Name = "设置单位旋转_增加", Text = "为·增加·旋转角度")]
    public static void Unit_SetRotate_Z_Add(Unit unit, float angle)
    {
        // Relative to the current angle: 30 plus 45 sets 75.
        Unit_SetRotate_Z(unit, unit.transform.eulerAngles.z + angle);
    }

    [FunctionInfoAttribute(Name = "杀死单位", Text = "杀死·")]
    public static void Unit_Kill(Unit unit)
    {
        if (!unit)
            return;
        unit.Kill();
    }

    [FunctionInfoAttribute(Name = "删除单位", Text = "删除·", Explain = "注意：请确保只删除之后不会用到的单位")]
    public static void Unit_Delete(Unit unit)
    {
        if (!unit)
            return;
        unit.Delete();
    }

    [FunctionInfoAttribute(Name = "移动单位", Text = "移动·到·，完成所需·秒，开始时面向目标点·结束后删除·")]
    [VarDataDefaultValue(Index = 2, Value = 0)]
    [VarDataDefaultValue(Index = 3, Value = false)]
    public static void Unit_Move(Unit unit, Vector2 pos, float time, bool autoRotate, bool moveEndDelete = false)
    {
        if (!unit)
            return;
        if (autoRotate)
        {
            // Facing is set before the tween starts, using the unit's current position toward the
            // target.
            Unit_SetRotate_Z(unit, Tool.VectorToAngle(unit.Pos2D, pos));
        }
        XTween xt = XTween.Create(unit.gameObject);
        xt.MoveTo(pos, time);
        xt.isFixed = true;
        // OnUnitMoveEnd is subscribed before the delete handler, so when the tween ends the
        // move-end event runs while the unit still exists, and deletion follows.
        xt.E_OnRunEnd += EventManager.GetInstance().OnUnitMoveEnd;
        if (moveEndDelete)
            xt.E_OnRunEnd += Unit_MoveEndDelete;
    }

    private static void Unit_MoveEndDelete(XTween xt)
    {
        // Looks up the Unit on the tween's GameObject; Unit_Delete skips it if it is already gone.
        Unit_Delete(xt.GetComponent<Unit>());
    }

    [FunctionInfoAttribute(Name = "平移单位", Text = "使·平移·坐标，完成所需·秒。", Explain = "让单位在一定时间内平移指定坐标")]
    public static void Unit_Move_Translation(Unit unit, Vector2 pos, float time)
    {
        if (unit != null)
        {
            // Relative move: a unit at (2, 3) given (1, -1) tweens to (3, 2), without turning and
            // without deletion.
            Unit_Move(unit, unit.Pos2D + pos, time, false, false);
        }
    }

    [FunctionInfoAttribute(Name = "为单位添加力", Text = "为·添加一个角度为·大小为·的力", Explain = "如果单位身上没有刚体则无效")]
    public static void Unit_AddForce(Unit unit, float angle, float force)
    {
        // Only a MovingUnit has the r2d body used here, so other units are ignored. The angle
        // becomes a direction through Tool.AngleToVector, which is then scaled by force.
        if (unit && unit as MovingUnit)
        {
            ((MovingUnit)unit).r2d.AddForce(Tool.AngleToVector(angle) * force);
        }
    }

    #endregion

    #region Game
    [FunctionInfoAttribute(Name = "游戏胜利", Explain = "让游戏直接胜利")]
    public static void Game_Win()
    {
        Game.Win();
    }

    [FunctionInfoAttribute(Name = "对话框", Explain = "让游戏直接胜利", Text = "创建一个对话框，图片为·，名字为·，内容为·")]
    public static void Game_DialogBox(Sprite sprite, string name, string content)
    {
        UI_DialogBox.Create(sprite, name, content);
    }


    #endregion


    #region Player
    [FunctionInfoAttribute(Name = "为玩家添加资源", Text = "为·添加·数量的·", Explain = "Gold为金币,Death为死亡次数")]
    public static void Player_AddResource(int playerID, int number, string resourceName = "Gold")
    {
        // Adds number to the resource named resourceName, which is Gold by default, through
        // GameResourceManager.
        GameResourceManager.AddResource(resourceName, number);
    }
    #endregion

    #region Camera
    [FunctionInfoAttribute(Name = "设置摄像机显示范围", Text = "设置摄像机的显示范围为·", Explain = "注意：范围小于或等于0则无效")]
    [VarDataDefaultValue(Value = 5)]
    public static void Camera_SetOrthographicSize(float value)
    {
        // Zero or negative sizes are ignored, and the current size stays.
        if (value <= 0f) { return; }
        Camera.main.orthographicSize = value;
    }

    [FunctionInfoAttribute(Name = "设置摄像机模式", Explain = "0为跟随玩家移动，1为显示整个关卡")]
    public static void Camera_SetMode(int type)
    {
        // 0 selects LockTransform; every other value, negatives included, selects LockLevel.
        if (type == 0)
        {
            GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockTransform);
        }
        else
        {
            GameCamera.GetInstance().SetCameraMode(GameCamera.CameraMode.LockLevel);
        }
    }

    #endregion

    #region Init
    [FunctionInfoAttribute(Name = "为所有玩家创建角色", Explain = "这是一个系统函数，请不要多次调用！")]
    public static void Init_CreatePlayerUnit()
    {

    }
    #endregion

    #region Music
    [FunctionInfoAttribute(Name = "播放音效", Text = "播放·，是否循环播放")]
    public static void Music_PlaySound(AudioClip ac, bool loop = false)
    {
        MusicManager.CreateSound(ac, loop);
    }
    #endregion
}
