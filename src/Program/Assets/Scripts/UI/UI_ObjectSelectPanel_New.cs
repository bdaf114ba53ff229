/*
 * Hosts a searchable tree of selectable game data in a scroll view. There is one button-node tree
 * per category string, cached in dic, and only the current tree is shown. UpdateData(string)
 * either reactivates a cached tree or clones the rootNodeRt template into a new one and attaches
 * the matching category panel, which fills it. In button mode a click only enables OK through
 * OnSelect; otherwise a click goes straight to OnClick, which hands the node's value to the
 * matching callbacks and may destroy the panel. The static Create overloads instantiate the
 * prefab, set the layout, mode flags and callbacks, then load the category.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;
using static Data;

public class UI_ObjectSelectPanel_New : MonoBehaviour
{
    public delegate void D_Callback(object obj);
    public delegate void D_Callback_ObjectData(ObjectData od);
    public delegate void D_Callback_UnitData(UnitData ud);
    public delegate void D_Callback_SkillData(SkillData sd);
    public delegate void D_Callback_Sprite(Sprite sp);
    public delegate void D_Callback_AudioClip(AudioClip ac);

    public ScrollRect sr;
    public UI_ButtonNodeArray bna = null;
    public RectTransform rootNodeRt;
    public UI_ButtonNode rootNode;

    public RectTransform selectPanel;
    public RectTransform buttonPanel;
    public Button okButton;
    public Button noButton;
    public InputField findIF;

    public D_Callback De_Callback;
    public D_Callback_ObjectData De_Callback_ObjectData;
    public D_Callback De_Callback_DoubleClick;
    public D_Callback_UnitData De_Callback_UnitData;
    public D_Callback_SkillData De_Callback_SkillData;
    public D_Callback_Sprite De_Callback_Sprite;
    public D_Callback_AudioClip De_Callback_AudioClip;

    /// <summary>
    /// Last node handled by OnClick; clicking the same node again is ignored until another node is
    /// clicked or a game reload clears it.
    /// </summary>
    private UI_ButtonNode lastClickNode;
    public string type;
    /// <summary>
    /// Node highlighted in blue by the latest search; its color is reset when a later search finds
    /// a node.
    /// </summary>
    private UI_ButtonNode findButtonNode;
    /// <summary>
    /// Maps a category string to its cached node tree, so switching back to a category reuses the
    /// tree instead of rebuilding it.
    /// </summary>
    Dictionary<string, UI_ButtonNodeArray> dic = new Dictionary<string, UI_ButtonNodeArray>();

    public UI_ObjectSelectPanel_LevelData ospLevelData;
    public UI_ObjectSelectPanel_UnitData ospUnitData;

    /// <summary>
    /// While enabled, the panel is registered with UIManager and listens for game reloads;
    /// OnDisable undoes both.
    /// </summary>
    private void OnEnable()
    {
        UIManager.AddUI(gameObject);
        GameEditor.E_OnLoadGameEnd += OnLoad;
    }
    private void OnDisable()
    {
        UIManager.RemoveUI(this.gameObject);
        GameEditor.E_OnLoadGameEnd -= OnLoad;
    }
    private void Awake()
    {
        findIF.onEndEdit.AddListener(OnFind);
    }
    /// <summary>
    /// Start runs after the static Create has returned, so the useButton value set there decides
    /// whether the OK/Cancel bar is shown; when it is, the list's bottom edge is raised by the
    /// bar's height.
    /// </summary>
    private void Start()
    {
        if (useButton)
        {
            selectPanel.offsetMin = new Vector2(selectPanel.offsetMin.x, buttonPanel.sizeDelta.y);
            buttonPanel.gameObject.SetActive(true);
            okButton.interactable = false;
            okButton.onClick.AddListener(OnClickOk);
            noButton.onClick.AddListener(OnClickNo);
        }
        else
        {
            selectPanel.offsetMin = new Vector2(selectPanel.offsetMin.x, 0);
            buttonPanel.gameObject.SetActive(false);
        }
    }
    private void OnLoad()
    {
        if (bna != null)
        {
            // 重载游戏时要清理
            lastClickNode = null;

            // Selecting the root node resets the visible selection of the current tree.
            bna.SelectNode(bna.rootNode);
        }
    }
    /// <summary>
    /// Result of the latest search, passed back to Find on the next search; a search that finds
    /// nothing sets it to null.
    /// </summary>
    UI_ButtonNode fbn;
    private void FindEnd(UI_ButtonNode bn)
    {
        fbn = bn;
        if (bn != null)
        {
            // The match is highlighted with a scale pulse up to 1.2 times its size and back, blue
            // text, and its parent array opened.
            var xt = XTween.Create(bn.gameObject);
            xt.AddAnimationCurve("Scale", 0.5f, new XTween.TV(0, bn.transform.localScale.x),
                new XTween.TV(0.5f, bn.transform.localScale.x * 1.2f),
                new XTween.TV(1, bn.transform.localScale.x));
            bn.SetTextColor(Color.blue);
            bn.parentNode.OpenArray();

            // The visible area is a viewport-sized rect whose lower corner sits at the content's
            // anchored position, and the content scrolls only when the node falls outside it.
            // Example: with a viewport 200 high, content at y 0 and a node at y -350, the target
            // is (0, 350), which lies outside 0..200, so the content jumps to y 350.
            Vector2 targetPos = new Vector2(0, -bn.GetPos().y);
            Rect rect = new Rect();
            rect.size = sr.GetComponent<RectTransform>().rect.size;
            rect.center = sr.content.GetComponent<RectTransform>().anchoredPosition + rect.size * 0.5f;

            if (!rect.Contains(targetPos))
            {
                sr.content.anchoredPosition = targetPos;
            }


            if (findButtonNode != null)
            {
                findButtonNode.SetTextColor();
            }
            // Clicking the match runs the normal click handling, so a search also selects the node
            // it finds.
            findButtonNode = bn;
            findButtonNode.OnClick();


        }
    }
    private void OnFind(string name)
    {
        // The first search, or one after a miss, passes null; otherwise the previous match is
        // passed along.
        if (fbn == null)
        {
            FindEnd(rootNode.Find(name, null));
        }
        else
        {
            FindEnd(rootNode.Find(name, fbn));
        }
    }
    public void Find(System.Object obj)
    {
        Debug.Log(obj);
        FindEnd(rootNode.Find(obj));
    }
    // 点击确认按钮
    private void OnClickOk()
    {
        OnClick(bna.LastSelectedNode);
    }
    // 点击取消按钮
    private void OnClickNo()
    {
        Close();
    }
    // 单击节点后触发
    private void OnSelect(UI_ButtonNode bn)
    {
        // In button mode a node without a value cannot be confirmed.
        if (bn == null || bn.value == null)
        {
            okButton.interactable = false;
            return;
        }
        okButton.interactable = true;
    }
    // 双击节点后触发
    private void OnDoubleClick(UI_ButtonNode bn)
    {
        if (bn == null)
        {
            return;
        }
        // Double-clicking a node that holds an array toggles it open or shut instead of reporting
        // a value.
        if (bn.IsArray)
        {
            bn.OnClickShrinkButton();
            return;
        }
        if (De_Callback_DoubleClick != null)
        {
            De_Callback_DoubleClick(bn.value);
        }
    }
    // 单击节点后触发
    private void OnClick(UI_ButtonNode bn)
    {
        if (bn == null || lastClickNode == bn)
        {
            return;
        }
        lastClickNode = bn;

        // Every typed callback whose type matches the value fires, and De_Callback always fires. A
        // SpriteData is turned into its Sprite, so De_Callback_Sprite serves both kinds.
        if (bn.value is ObjectData && De_Callback_ObjectData != null)
        {
            De_Callback_ObjectData((ObjectData)(bn.value));
        }
        if (bn.value is UnitData && De_Callback_UnitData != null)
        {
            De_Callback_UnitData(bn.value as UnitData);
        }
        if (bn.value is SkillData && De_Callback_SkillData != null)
        {
            De_Callback_SkillData(bn.value as SkillData);
        }
        if (bn.value is Sprite && De_Callback_Sprite != null)
        {
            De_Callback_Sprite(bn.value as Sprite);
        }
        if (bn.value is SpriteData && De_Callback_Sprite != null)
        {
            De_Callback_Sprite(((SpriteData)bn.value).GetSprite());
        }
        if (De_Callback != null)
        {
            De_Callback(bn.value);
        }
        // With autoClose set, the panel is destroyed after the first click it handles.
        if (autoClose)
        {
            Close();
        }
    }
    // 右键单击节点后触发
    private void OnRightClick(UI_ButtonNode bn)
    {
        if (useButton)
        {
            return;
        }
        // The add-sprite entry is offered only when the tree's root type is 图片.
        if (bn.type is string && (string)bn.Root.type == "图片")
        {
            var rs = UI_MiniSelectPanel.Create();
            rs.Add("添加图片");
            rs.E_OnSelect_C += OnRightSelect;
        }
    }
    // 选择右键选项后的回调
    private void OnRightSelect(UI_SelectFrame sf, bool be)
    {
        if (sf.value == "添加图片")
        {
            OnClickAddSprite();
        }
    }
    // 添加图片
    private void OnClickAddSprite()
    {
        UI_AddResourcePanel.Create(null, OnAddSpriteEnd);
    }
    private void OnAddSpriteEnd(Sprite sp)
    {
        // 因为名字相同，OnCreate后自动选择节点
        UpdateData((string)rootNode.type);
    }
    // 关闭界面
    private void Close()
    {
        GameObject.Destroy(gameObject);
    }
    public static UI_ObjectSelectPanel_New Create(Transform parent, Type type, D_Callback_ObjectData callback)
    {
        UI_ObjectSelectPanel_New osp = null;
        // Returns null when the type has no category string. Otherwise the panel is anchored at
        // the top centre and sized to the parent, but never smaller than 300 by 200; for example,
        // a 250 by 400 parent gives 300 by 400.
        if (UI_ObjectEditor.GetTypeString(type) != null)
        {
            // autoSet is false, so the top-right layout, autoClose and useButton are not applied
            // here.
            osp = Create(parent, UI_ObjectEditor.GetTypeString(type), false);
        }

        if (osp != null)
        {
            osp.De_Callback_ObjectData = callback;
            var rt = osp.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0.5f, 1);
            rt.anchorMax = new Vector2(0.5f, 1);
            rt.pivot = new Vector2(0.5f, 1);
            Vector2 startSize = new Vector2(300, 200);
            Vector2 targetSize = startSize;
            if (parent is RectTransform)
            {
                targetSize = ((RectTransform)parent).rect.size;
                if (targetSize.x < startSize.x)
                {
                    targetSize.x = startSize.x;
                }
                if (targetSize.y < startSize.y)
                {
                    targetSize.y = startSize.y;
                }
            }
            rt.sizeDelta = targetSize;
            rt.anchoredPosition = Vector2.zero;
        }
        return osp;
    }

    public static UI_ObjectSelectPanel_New Create(Transform parent, string type, D_Callback_UnitData callback)
    {
        // These overloads use the default autoSet layout and add the typed callback only after the
        // category has loaded.
        var osp = UI_ObjectSelectPanel_New.Create(parent, type);
        osp.De_Callback_UnitData = callback;
        return osp;
    }
    public static UI_ObjectSelectPanel_New Create(Transform parent, string type, D_Callback_SkillData callback)
    {
        var osp = UI_ObjectSelectPanel_New.Create(parent, type);
        osp.De_Callback_SkillData = callback;
        return osp;
    }
    public void SetSize(Vector2 size)
    {
        GetComponent<RectTransform>().sizeDelta = size;
    }
    // 创建界面 
    public static UI_ObjectSelectPanel_New Create(Transform parent, string type, bool autoSet = true)
    {
        UI_ObjectSelectPanel_New osp = OBJ.CreateUI("UI/GameEditor/UI_ObjectSelectPanel_New", parent).GetComponent<UI_ObjectSelectPanel_New>();
        // The flags are set before UpdateData because CreateButtonNodeArray reads useButton to
        // wire click events. With autoSet the panel hangs from the parent's top-right corner,
        // extends to the right and measures 200 by 200.
        if (autoSet)
        {
            var rt = osp.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(1, 1);
            rt.anchorMax = new Vector2(1, 1);
            rt.pivot = new Vector2(0, 1);
            rt.sizeDelta = new Vector2(200, 200);
            rt.anchoredPosition = Vector2.zero;
            osp.autoClose = true;
            osp.useButton = true;
        }
        osp.UpdateData(type);
        // Panels made this way only pick values, so right-click and double-click editing on the
        // category panel are turned off.
        if (osp.currentOsp)
        {
            osp.currentOsp.useRightClick = false;
            osp.currentOsp.useDoubleClick = false;
        }
        return osp;
    }
    public void UpdateData(object value)
    {
        // Looks up the node that holds the value; if none is found, the nested call does nothing.
        var bn = rootNode.Find(value);
        UpdateData(bn, value);
    }
    public void UpdateData(UI_ButtonNode bn)
    {
        if (bn == null || bn.value == null)
        {
            return;
        }
        UpdateData(bn, bn.value);
    }
    public void UpdateData(UI_ButtonNode bn, object value)
    {
        if (bn == null)
        {
            return;
        }
        if (value is UnitData)
        {
            UnitData ud = (UnitData)value;
            bn.SetText(ud.name);
            bn.SetSprite(ud.GetSprite());
            // A unit whose classify differs from its parent node's text is moved under the
            // matching classification node.
            if (bn.parentNode.GetText() != ud.classify)
            {
                bn.SetParentNode(rootNode.GetClassificationNode(ud.classify));
            }
        }
        else if (value is SkillData)
        {
            SkillData sd = (SkillData)value;
            bn.SetText(sd.name);
            bn.SetSprite(sd.GetSprite());
        }
        bn.value = value;
    }
    // 跟新数据
    public void UpdateData()
    {
        if (rootNode)
        {
            rootNode.UpdateAllNode();
        }
    }
    // 将ButtonNodeArray添加到字典里边
    private void AddButtonNodeArrayToDic(string type, UI_ButtonNodeArray bna)
    {
        // A later tree for the same type replaces the earlier entry instead of throwing.
        if (dic.ContainsKey(type))
        {
            dic[type] = bna;
        }
        else
        {
            dic.Add(type, bna);
        }
    }
    // 创建一个新的UI_ButtonNodeArray
    private UI_ButtonNodeArray CreateButtonNodeArray(string type)
    {
        // The new tree is a copy of the rootNodeRt template placed beside it, and it also becomes
        // the current rootNode.
        var rt = Instantiate(rootNodeRt.gameObject).GetComponent<RectTransform>();
        rt.SetParent(rootNodeRt.parent, false);
        rt.anchoredPosition = Vector2.zero;
        rootNode = UI_ButtonNode.Create(rt, "全部");
        rootNode.canDelete = false;
        rootNode.canRevise = false;
        rootNode.type = type;
        // Click wiring is fixed when the tree is built, so a cached tree keeps the mode it was
        // created with.
        if (useButton)
        {
            rootNode.E_OnClick += OnSelect;
        }
        else
        {
            rootNode.E_OnClick += OnClick;
            rootNode.E_OnDoubleClick += OnDoubleClick;
        }
        UI_ButtonNodeArray bna = rootNode.gameObject.AddComponent<UI_ButtonNodeArray>();
        bna.associateRt = rt;
        bna.SetRootNode(rootNode);
        return bna;
    }
    /// <summary>
    /// The category panel of the most recently built tree; reactivating a cached tree does not
    /// change it.
    /// </summary>
    public UI_ObjectSelectPanel_Root currentOsp;
    public bool autoClose;
    public bool useButton;
    // 更新
    public void UpdateData(string type)
    {
        // 隐藏所有按钮列表;
        foreach (var v in dic.Values)
        {
            v.gameObject.SetActive(false);
        }
        rootNode = null;
        bna = null;
        if (dic.ContainsKey(type))
        {
            bna = dic[type];
            rootNode = bna.rootNode;
            rootNode.gameObject.SetActive(true);
            // A cached tree re-clicks its first selected node, so the panel returns to that
            // selection.
            if (bna.selectedNodeList.Count > 0)
            {
                bna.selectedNodeList[0].OnClick();
            }

            sr.content = bna.associateRt;
            return;

        }
        // 创建一个新的 UI_ButtonNodeArray
        bna = CreateButtonNodeArray(type);
        rootNode = bna.rootNode;
        // 将新的 UI_ButtonNodeArray 添加到列表里边
        AddButtonNodeArrayToDic(type, bna);

        // 设置按钮列表;
        sr.content = bna.associateRt;


        // Each category string attaches its own panel component to the root node; an unknown
        // string attaches none and leaves currentOsp as it was.
        if (type.Equals("单位"))
        {
            ospUnitData = UI_ObjectSelectPanel_UnitData.Create(this.rootNode);
            currentOsp = ospUnitData;
        }
        else if (type.Equals("技能"))
        {
            currentOsp = UI_ObjectSelectPanel_SkillData.Create(this.rootNode);
        }
        else if (type.Equals("物品"))
        {
            currentOsp = UI_ObjectSelectPanel_ItemData.Create(this.rootNode);
        }
        else if (type.Equals("背景"))
        {
            currentOsp = UI_ObjectSelectPanel_GameBackgroundData.Create(this.rootNode);
        }
        else if (type.Equals("图片"))
        {
            currentOsp = UI_ObjectSelectPanel_SpriteData.Create(this.rootNode);
        }
        else if (type.Equals("声音"))
        {
            currentOsp = UI_ObjectSelectPanel_AudioData.Create(this.rootNode);
        }
        else if (type.Equals("动画"))
        {
            currentOsp = UI_ObjectSelectPanel_AnimationData.Create(this.rootNode);
        }
        else if (type.Equals("关卡"))
        {
            ospLevelData = UI_ObjectSelectPanel_LevelData.Create(this.rootNode);
            currentOsp = ospLevelData;
        }
        else if (type.Equals("触发器"))
        {
            currentOsp = UI_ObjectSelectPanel_TriggerData.Create(this.rootNode);
        }
        // Clicking the root once the panel is attached sets the first selection for the new tree.
        rootNode.OnClick();
    }
}
