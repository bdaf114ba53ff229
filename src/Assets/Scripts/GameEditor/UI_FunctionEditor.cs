/*
 * Shows a dialog where the user picks one function from the entries FunctionManager returns and
 * fills in its arguments by clicking links in a sentence. Create builds the prefab and stores the
 * callback and the initial data before Unity calls Start. Start wires the dropdown, link, search
 * and category listeners, then fills the list through UpdateFunctionFrame. Picking an entry builds
 * or resets fd, copies matching argument values from initFd, and renders the sentence; each
 * clicked link edits one VarData and re-renders it. Confirming rejects null non-function
 * arguments, hands fd to Callback and destroys the dialog, while static fields remember the last
 * variable type, name and level across dialogs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 函数编辑界面
/// </summary>
public class UI_FunctionEditor : MonoBehaviour
{
    /// <summary>
    /// 默认的变量类型
    /// </summary>
    public const string DEFAULT_VARIABLE_TYPE = "整数";
    /// <summary>
    /// 默认变量名
    /// </summary>
    public const string DEFAULT_VARIABLE_Name = "var";

    //最近使用的变量类型
    public static string useVariableType = DEFAULT_VARIABLE_TYPE;
    //最近使用的变量名
    public static string useVariableName = DEFAULT_VARIABLE_Name;
    //最近设置的关卡
    public static Level lastSetLevel;

    //是否设置了最近设置的关卡
    private bool isSetLevel;

    /// <summary>
    /// 函数选择选择框
    /// </summary>
    public UI_Dropdown functionSelectFrame;
    /// <summary>
    /// Option 0 means no category filter (OnSelectTypeEnd turns it into null); UpdateFunctionFrame
    /// appends the category names after it once.
    /// </summary>
    public Dropdown typeSelectFrame;
    /// <summary>
    /// When editing ends, OnSearchStart jumps the function dropdown to the first option containing
    /// the text; Update also ignores the confirm key while this field is focused.
    /// </summary>
    public InputField searchInputField;
    /// <summary>
    /// 网格物体的父物体
    /// </summary>
    public Transform grid;
    /// <summary>
    /// 信息文字
    /// </summary>
    public LinkImageText valueText;
    /// <summary>
    /// 解释文字
    /// </summary>
    public Text ExplainText;

    //当前的函数数据
    private FunctionData fd;
    //初始函数数据
    private FunctionData initFd;

    /// <summary>
    /// 当选择函数结束时触发
    /// </summary>
    public D_Callback De_OnSelectFunctionEnd;
    /// <summary>
    /// 当点击变量框时触发
    /// </summary>
    public D_Callback_VarFrame De_OnClickVarFrame;
    /// <summary>
    /// 当设置变量时触发
    /// </summary>
    public D_Callback_Var De_OnSetVar;
    //保存后的回调函数
    public D_Callback Callback;

    //返回值类型
    private System.Type returnType;

    //是否是事件？
    public bool isEvent;
    //是否是条件？
    public bool isCondition;
    //是返回值函数？
    public bool isReturnFunction;

    //当前函数列表
    private List<MethodInfo> functionList = new List<MethodInfo>();
    //筛选过的函数列表
    private List<MethodInfo> currentFunctionList = new List<MethodInfo>();
    //变量框列表
    private List<UI_VarFrame> varFrameList = new List<UI_VarFrame>();

    //当前函数信息描述
    private List<FunctionInfo> functionInfoList = new List<FunctionInfo>();
    /// <summary>
    /// Parallel to functionSelectFrame.options: option i belongs to element i, which
    /// OnSelectFunctionEnd relies on when it reads the dropdown value.
    /// </summary>
    private List<FunctionInfo> currentFunctionInfoList = new List<FunctionInfo>();

    //是否初始化完成
    private bool isFunctionTypeInitEnd;

    //函数类
    public static Dictionary<string, string> functionTypeDic = new Dictionary<string, string>()
    {
        {"Unit","单位"},
        {"Player","玩家" },
        {"Game","游戏" },
        {"Camera","摄像机"},
    };

    //事件类函数
    public static Dictionary<string, string> eventFunctionTypeDic = new Dictionary<string, string>()
    {

    };
    //条件类函数
    public static Dictionary<string, string> conditionFunctionTypeDic = new Dictionary<string, string>()
    {

    };

    /// <summary>
    /// 当前的函数类型
    /// </summary>
    private string currentFunctionType;

    //帧数延时：输入文本框的聚焦
    private int sifFocusedDelay;

    /// <summary>
    /// 当前的函数数据
    /// </summary>
    public FunctionData CurrentFunctionData
    {
        get { return fd; }
    }
    /// <summary>
    /// 初始的函数数据
    /// </summary>
    public FunctionData InitFd
    {
        get { return initFd; }
    }

    /// <summary>
    /// 是否可以使用按键检测
    /// </summary>
    public bool useKey = true;

    /// <summary>
    /// 是否禁用表达式条件
    /// </summary>
    private static bool isForbiddenExpressionCondition = false;







    /// <summary>
    /// Registration is paired with OnDisable, and both depend on useKey, so an instance that never
    /// registered never unregisters.
    /// </summary>
    private void OnEnable()
    {
        //添加到UIManager
        if (useKey)
            UIManager.AddUI(gameObject);
    }
    private void OnDisable()
    {
        //从UIManager移除
        if (useKey)
            UIManager.RemoveUI(gameObject);
    }
    private void Update()
    {
        // Only the topmost registered UI reacts to keys, so a dialog opened on top of this one
        // takes the key presses.
        if (UIManager.CurrentUI != gameObject || !useKey)
            return;

        // While the search field is focused the counter is held at 2, and it takes two unfocused
        // frames to reach 0, so a confirm press within two frames of leaving the field does not
        // also confirm the dialog.
        if (searchInputField.isFocused)
        {
            sifFocusedDelay = 2;
        }
        else if (sifFocusedDelay > 0)
        {
            sifFocusedDelay--;
        }

        if (XInput.IsPressConfirmKey() && sifFocusedDelay <= 0)
        {
            OnClickYesButton();
        }
        else if (XInput.IsPressReturnKey())
        {
            OnClickNoButton();
        }
    }

    public static UI_FunctionEditor Create(D_Callback Callback, FunctionData initFd = null)
    {
        // Needs UI_GameEditor.GetInstance() to return an instance, because its canHideTransfrom is
        // read directly.
        UI_FunctionEditor ufe = OBJ.CreateUI("UI/UI_FunctionEditor", UI_GameEditor.GetInstance().canHideTransfrom).GetComponent<UI_FunctionEditor>();
        UI_Panel.Create(ufe.transform, UI_Panel.PanelMode.Common);
        ufe.Callback = Callback;
        // Callback and initFd are set before Unity calls Start, so the first list fill in Load can
        // already honour initFd.
        ufe.SetInitFunctionData(initFd);
        return ufe;
    }


    /// <summary>
    /// 当搜索内容开始后开始执行
    /// </summary>
    public void OnSearchStart(string str)
    {
        // String.Contains is ordinal and case-sensitive; an empty search matches option 0 at once.
        for (int i = 0; i < functionSelectFrame.options.Count; i++)
        {
            if (functionSelectFrame.options[i].text.Contains(str))
            {
                functionSelectFrame.value = i;
                break;
            }
        }
    }
    /// <summary>
    /// 当选择类型后开始执行
    /// </summary>
    public void OnSelectTypeEnd(int index)
    {
        if (index == 0)
        {
            UpdateFunctionFrame(null);
        }
        else
        {
            UpdateFunctionFrame(typeSelectFrame.options[index].text);
        }
    }

    /// <summary>
    /// 设置初始的函数数据
    /// </summary>
    /// <param name="fd"></param>
    public void SetInitFunctionData(FunctionData fd)
    {
        initFd = fd;
    }
    /// <summary>
    /// The return type is set before Start runs, so the first list fill filters by it; Start
    /// overrides it with bool when isCondition is set.
    /// </summary>
    public static UI_FunctionEditor Create(D_Callback Callback, System.Type type)
    {
        UI_FunctionEditor ufe = Create(Callback);
        ufe.SetReturnType(type);
        return ufe;
    }
    //设置返回值类型
    public void SetReturnType(System.Type type)
    {
        returnType = type;
    }
    private void Start()
    {
        if (functionSelectFrame != null)
            functionSelectFrame.E_OnSelectEnd += OnSelectFunctionEnd;
        if (valueText != null)
            valueText.onHrefClick.AddListener(OnHrefClick);
        if (searchInputField != null)
            searchInputField.onEndEdit.AddListener(OnSearchStart);

        if (typeSelectFrame != null)
            typeSelectFrame.onValueChanged.AddListener(OnSelectTypeEnd);

        if (isCondition)
        {
            // Conditions always list bool-returning entries, whatever SetReturnType was given.
            returnType = typeof(bool);
        }

        Load();
    }
    /// <summary>
    /// 当超链接被点击时开始执行
    /// </summary>
    private void OnHrefClick(string str)
    {
        if (fd == null)
            return;
        // The href is the argument index that UpdateHyperlink wrote as <a href=i>; a failed parse
        // logs an error and leaves index at 0.
        int index = 0;
        try
        {
            index = int.Parse(str);
        }
        catch
        {
            Debug.LogError("超链接点击失败" + str);
        }
        if (index >= fd.varDataArray.Length || index < 0)
            return;
        fd.varDataArray[index].Set();
        if (De_OnSetVar != null)
        {
            De_OnSetVar(fd.varDataArray[index]);
        }
        // Compares the stored type string with the full type name; these three kinds also record
        // the value in the static fields of recent name, type or level.
        if (fd.varDataArray[index].type == typeof(VariableName).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetVariableNameEnd);
        }
        else
            if (fd.varDataArray[index].type == typeof(VariableType).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetVariableTypeEnd);
        }
        else if (fd.varDataArray[index].type == typeof(Level).ToString())
        {
            fd.varDataArray[index].SetCallback_VarData(SetLevelEnd);
        }

        // Every edited argument re-renders the sentence when its value is set.
        fd.varDataArray[index].SetCallback(UpdateHyperlink);
    }

    /// <summary>
    /// 窗口加载时调用
    /// </summary>
    private void Load()
    {
        UpdateFunctionFrame();
    }

    private void UpdateFunctionFrame(string functionType = null)
    {
        // Selects the query code for FunctionManager: "E" for events, "R" whenever a return type
        // is wanted, and "A" otherwise, so a condition (returnType bool) queries "R".
        string types = null;
        if (isEvent)
        {
            types = "E";
        }
        else
        {
            if (returnType != null)
            {
                types = "R";
            }
            else
            {
                types = "A";
            }
        }
        // A slot typed Skill or a subclass is listed with Unit-returning entries; the replacement
        // persists in returnType for later calls.
        if ((returnType != null) && (typeof(Skill).IsAssignableFrom(returnType)))
        {
            returnType = typeof(Unit);
        }
        functionSelectFrame.ClearOptions();
        // functionInfoList is built only on the first call; later calls, such as category changes,
        // only refilter it, so later changes to returnType or the forbid flag do not rebuild it.
        if (functionInfoList.Count <= 0)
        {
            var info = FunctionManager.GetFunctionInfos(types);
            for (int i = 0; i < info.Length; i++)
            {
                // The static flag, set by a previous BooleanComparison pick, hides every
                // ConditionFunction entry in the next dialog that builds its list.
                if (isForbiddenExpressionCondition && info[i].DeclaringType == typeof(ConditionFunction))
                    continue;

                if (info[i].methodInfo != null)
                {
                    // Methods match when no return type is wanted, or when the return type is
                    // exactly returnType or object; subclasses are not matched because the
                    // comparison is exact equality.
                    if (returnType == null || (returnType != null && (info[i].methodInfo.ReturnType == returnType || info[i].methodInfo.ReturnType == typeof(object))))
                    {
                        functionInfoList.Add(info[i]);
                    }
                }
                else if (info[i].eventInfo != null)
                {
                    if (returnType == null)
                    {
                        functionInfoList.Add(info[i]);
                    }
                }
                else if (info[i].fieldInfo != null)
                {
                    // Fields are listed only for return slots: an exact type match, or an object
                    // field unless bool is wanted; for example, returnType bool rejects an object
                    // field but accepts an object-returning method.
                    if (returnType != null)
                    {
                        if (info[i].fieldInfo.FieldType == returnType || (info[i].fieldInfo.FieldType == typeof(object) && returnType != typeof(bool)))
                        {
                            functionInfoList.Add(info[i]);
                        }
                    }
                }
            }
        }
        // Categories are the first FunctionClassInfoAttribute name of each declaring type (not
        // inherited), in first-seen order with no duplicates; types without the attribute add
        // none.
        if (typeSelectFrame != null && !isFunctionTypeInitEnd)
        {
            List<string> typeStrs = new List<string>();
            for (int i = 0; i < functionInfoList.Count; i++)
            {
                FunctionClassInfoAttribute[] attributeArry = (FunctionClassInfoAttribute[])functionInfoList[i].DeclaringType.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
                if (attributeArry != null && attributeArry.Length > 0)
                {
                    if (!typeStrs.Contains(attributeArry[0].Name))
                    {
                        typeStrs.Add(attributeArry[0].Name);
                    }
                }
            }
            for (int i = 0; i < typeStrs.Count; i++)
            {
                Dropdown.OptionData od = new Dropdown.OptionData();
                od.text = typeStrs[i];
                typeSelectFrame.options.Add(od);
            }
            typeStrs.Clear();
            typeStrs = null;
            isFunctionTypeInitEnd = true;
        }

        // Rebuilds the visible list: with a category filter, entries with another category or no
        // attribute are skipped; captions read "[X] - Y" for class attribute name X and function
        // attribute name Y, falling back to the member name.
        currentFunctionInfoList.Clear();
        for (int i = 0; i < functionInfoList.Count; i++)
        {
            string str = functionInfoList[i].Name;
            FunctionClassInfoAttribute[] attributeArry = (FunctionClassInfoAttribute[])functionInfoList[i].DeclaringType.GetCustomAttributes(typeof(FunctionClassInfoAttribute), false);
            FunctionClassInfoAttribute classAtt = null;
            if (attributeArry != null && attributeArry.Length > 0)
            {
                classAtt = attributeArry[0];
            }
            if (functionType != null)
            {
                if (classAtt != null)
                {
                    if (classAtt.Name != functionType)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }
            currentFunctionInfoList.Add(functionInfoList[i]);

            FunctionInfoAttribute[] infoArry = (FunctionInfoAttribute[])functionInfoList[i].memberInfo.GetCustomAttributes(typeof(FunctionInfoAttribute), true);
            if (infoArry != null && infoArry.Length > 0)
            {
                str = infoArry[0].Name;
            }
            if (classAtt != null)
            {
                str = "[" + classAtt.Name + "] - " + str;
            }

            Dropdown.OptionData dropdown = new Dropdown.OptionData();
            dropdown.text = str;
            functionSelectFrame.options.Add(dropdown);

            if (initFd != null)
            {
                if (initFd.name == functionInfoList[i].Name && initFd.declaringType == functionInfoList[i].DeclaringType.ToString())
                {
                    functionSelectFrame.value = i;
                }
            }
        }
        if (functionSelectFrame.options.Count > 0)
        {
            // Resets to the first option when the category changed; on the first call both are
            // null, so a value already taken from initFd is kept.
            if (functionSelectFrame.value == 0 || currentFunctionType != functionType)
            {
                functionSelectFrame.value = 0;
            }
        }
        else
        {
            // With no matching entries the dropdown is disabled and its caption shows a "no
            // function" message.
            functionSelectFrame.interactable = false;
            functionSelectFrame.captionText.text = "无可用函数！";
        }

        // Remembered for the category comparison on the next refresh.
        currentFunctionType = functionType;
    }
    /// <summary>
    /// 当选择框选择函数之后会被调用
    /// </summary>
    /// <param name="index">选择索引</param>
    public void OnSelectFunctionEnd(int index)
    {
        // Reads functionSelectFrame.value rather than the index parameter, both for the caption
        // and for the lookup in currentFunctionInfoList.
        functionSelectFrame.captionText.text = functionSelectFrame.options[functionSelectFrame.value].text;

        // fd is created once and then reset in place, so anything holding this object sees later
        // selections.
        if (fd == null)
        {
            fd = new FunctionData(currentFunctionInfoList[functionSelectFrame.value]);
        }
        else
        {
            fd.Set(currentFunctionInfoList[functionSelectFrame.value]);
        }

        if (!isReturnFunction && fd.declaringType == typeof(ConditionFunction).Name && fd.name == "BooleanComparison")
        {
            // The static flag stays set only while BooleanComparison from ConditionFunction is
            // picked outside return-function mode; any other pick clears it.
            isForbiddenExpressionCondition = true;
        }
        else
        {
            isForbiddenExpressionCondition = false;
        }

        // Type code precedence: isEvent gives "E", then isCondition "C", then isReturnFunction
        // "R", and otherwise "A".
        if (isEvent)
        {
            fd.type = "E";
        }
        else if (isCondition)
        {
            fd.type = "C";
        }
        else if (isReturnFunction)
        {
            fd.type = "R";
        }
        else
        {
            fd.type = "A";
        }

        if (ExplainText != null)
        {
            if (fd.GetFunctionInfoAttribute() != null)
            {
                ExplainText.text = fd.GetFunctionInfoAttribute().Explain;
            }
            else
            {
                ExplainText.text = "无函数说明！";
            }
        }

        // Each argument whose runtime type is VariableType goes through SetVariableTypeEnd, which
        // stores its value as the recent type and clears every VarData-typed argument.
        int i;
        //===============更新变量数据==============
        for (i = 0; i < fd.varDataArray.Length; i++)
        {
            //最近使用的变量类型
            if (fd.varDataArray[i].GetType() == typeof(VariableType))
            {
                SetVariableTypeEnd(fd.varDataArray[i]);
            }
        }
        //如果初始函数数据不为空并函数名相符合的话
        if (initFd != null && fd.name == initFd.name)
        {
            //设置变量数据
            for (int i1 = 0; i1 < fd.varDataArray.Length; i1++)
            {
                // Each argument of fd takes its value from the first initFd argument with the same
                // name; the declaringType test does not change inside the loop, so a mismatch
                // copies nothing.
                for (int i2 = 0; i2 < initFd.varDataArray.Length; i2++)
                {
                    if (fd.varDataArray[i1].name == initFd.varDataArray[i2].name
                        && fd.declaringType == initFd.declaringType)
                    {
                        fd.varDataArray[i1].Copy(initFd.varDataArray[i2]);
                        // A copied Level argument also restores lastSetLevel and sets isSetLevel,
                        // so Close clears it again.
                        if (initFd.varDataArray[i2].GetType() == typeof(Level))
                        {
                            SetLevelEnd(initFd.varDataArray[i2]);
                        }
                        break;
                    }
                }
            }
        }

        for (i = 0; i < varFrameList.Count; i++)
        {
            // Reparenting first removes the frame from grid at once; Destroy only takes effect at
            // the end of the frame, and the size calculation below counts grid.childCount.
            varFrameList[i].transform.SetParent(transform);
            Destroy(varFrameList[i].gameObject);
        }
        varFrameList.Clear();

        //==========================================
        if (fd.GetFunctionInfoAttribute() != null && fd.GetFunctionInfoAttribute().Text != null)
        {
            // The link sentence is rendered only when the function attribute has Text; otherwise
            // the text is cleared, and the assignment is skipped when it is already empty.
            UpdateHyperlink();
        }
        else
        {
            if (valueText.text != string.Empty)
                valueText.text = string.Empty;
        }

        if (De_OnSelectFunctionEnd != null)
        {
            // Listeners get fd after its arguments are filled from initFd.
            De_OnSelectFunctionEnd(fd);
        }
        //调整区域大小
        ((RectTransform)grid).sizeDelta = new Vector2(((RectTransform)grid).sizeDelta.x, grid.GetComponent<GridLayoutGroup>().cellSize.y * grid.childCount);
    }
    //当设置等级结束时调用
    private void SetLevelEnd(VarData vd)
    {
        UI_FunctionEditor.lastSetLevel = (Level)vd.Get(false);
        // Marks that this dialog touched the static level, so Close resets it.
        isSetLevel = true;
    }
    //当设置变量名完成之后调用
    private void SetVariableNameEnd(VarData vd)
    {
        UI_FunctionEditor.useVariableName = vd.Value;
    }
    //当设置变量类型完成之后调用
    private void SetVariableTypeEnd(VarData vd)
    {
        // Reads fd, so it must run after fd exists; it is called from OnSelectFunctionEnd and as a
        // VarData callback.
        UI_FunctionEditor.useVariableType = vd.Value;
        //选择的是变量类型之后，将参考变量置为空
        for (int i1 = 0; i1 < fd.varDataArray.Length; i1++)
        {
            if (fd.varDataArray[i1].type == typeof(VarData).ToString())
            {
                fd.varDataArray[i1].SetToNull();
            }
        }
    }

    /// <summary>
    /// 更新超链接文字
    /// </summary>
    private void UpdateHyperlink()
    {
        // Text segment i comes before the link of argument i. For pieces A, B, C and two arguments
        // v0 and v1, the result is " A <a href=0>v0</a> B <a href=1>v1</a> C". When splitting
        // yields nothing, the whole text is used as one segment.
        string[] helps = Tool.SplitString(fd.GetFunctionInfoAttribute().Text, '·');
        string str = " ";
        if (helps.Length <= 0)
        {
            helps = new string[1];
            helps[0] = fd.GetFunctionInfoAttribute().Text;
        }
        for (int i = 0; i < helps.Length; i++)
        {
            // Segments beyond the argument count are appended without a link.
            if (i > fd.varDataArray.Length - 1)
            {
                str += helps[i];
            }
            else
            {
                string var = fd.varDataArray[i].GetText(false);
                // Spaces are removed from the value text inside the link.
                var = var.Replace(" ", string.Empty);

                // FunctionDataArray arguments, or types derived directly from it, keep their text
                // segment but get no link.
                if (fd.varDataArray[i].GetType() != typeof(FunctionDataArray) && fd.varDataArray[i].GetType().BaseType != typeof(FunctionDataArray))
                {
                    str += helps[i] + " <a href=" + i + ">" + var + "</a> ";
                }
                else
                {
                    str += helps[i];
                }
            }
        }
        valueText.text = str;
    }

    //===================按钮========================
    /// <summary>
    /// 当点击变量框后开始执行
    /// </summary>
    public void OnClickVarFrame(UI_VarFrame vf)
    {
        if (De_OnClickVarFrame != null)
        {
            De_OnClickVarFrame(vf);
        }
    }
    /// <summary>
    /// 当点击YES按钮时被调用
    /// </summary>
    public void OnClickYesButton()
    {
        if (fd != null)
        {
            if (fd.varDataArray != null)
            {
                for (int i = 0; i < fd.varDataArray.Length; i++)
                {
                    // An argument that is null blocks saving unless it is a function; the message
                    // is shown and the dialog stays open.
                    if (fd.varDataArray[i].IsNullValue())
                        if (!fd.varDataArray[i].IsFunction())
                        {
                            UI_Aikesi.Instance.SetTextContent(new UI_Aikesi.TextContent("函数中不能带有Null的变量", 2f));
                            return;
                        }
                }
            }
        }

        if (Callback != null)
        {
            // When fd is null the loop is skipped and Callback receives null.
            Callback(fd);
        }
        Close();
    }
    /// <summary>
    /// 当点击NO按钮的时候被调用，点击后将关闭自身
    /// </summary>
    public void OnClickNoButton()
    {
        Close();
    }

    //关闭自身
    private void Close()
    {
        if (isSetLevel)
        {
            // The static level is cleared only when this dialog set it, so an untouched dialog
            // keeps another dialog's value.
            lastSetLevel = null;
        }
        Destroy(gameObject);
    }

    //对话框回调
    public delegate void D_Callback(FunctionData fd);
    public delegate void D_Callback_Var(VarData vd);
    public delegate void D_Callback_VarFrame(UI_VarFrame vf);
}
