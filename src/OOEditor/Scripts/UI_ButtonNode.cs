/*
 * Implements a Unity UI tree view in which every node is one row that can hold child rows, an
 * icon, a name column and a text, and can switch to an inline input field for editing. Each node
 * keeps its children in list and points at a shared root; click, double click, right click and
 * drop events are raised on the root, and the last clicked, added and deleted nodes are recorded
 * there. UpdateNode computes layout from the root down, stacking expanded children vertically.
 * OpenArray and CloseArray run it at once, while other changes defer it to the next Update through
 * the updateNode flag. Removed rows are deactivated and pooled per parent so Add can reuse them,
 * and lookups walk the subtree depth-first by classification path, value type, value reference or
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Subscribers should attach to the root node, because the click, click up, right click, double
/// click and end drag events are raised on root rather than on the node that got the input.
/// </summary>
public class UI_ButtonNode : MonoBehaviour , IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public InputField inputField;

    public Image image;
    public Image icon;
    /// <summary>
    /// Bounding size passed to Tool.GetSpriteSize when the icon is shown; set to 15 by 15 in Awake.
    /// </summary>
    Vector2 iconSize;
    public RectTransform shrinkNode;
    public Button shrinkButton;
    public Text text;
    public Text nameText;
    /// <summary>
    /// On the root this holds the widest name measured so far in the tree; UpdateRtSize reads the
    /// root's value so every row reserves the same name column width.
    /// </summary>
    float nameTextWidth;

    /// <summary>
    /// rt is the row's own rect whose width UpdateRtSize computes; array is the container of child
    /// rows, and its active state means the node is expanded.
    /// </summary>
    public RectTransform rt;
    public RectTransform array;
    /// <summary>
    /// Ordered children; this order, not the transform order, drives layout and searches. The
    /// IsArray setter creates the list when set to true and the list is null.
    /// </summary>
    public List<UI_ButtonNode> list;
    /// <summary>
    /// Scratch buffer used only on the root by GetAllValue and AddAllValue.
    /// </summary>
    private List<UI_ButtonNode> allList;

    public UI_ButtonNode parentNode;
    /// <summary>
    /// Previous parent, recorded by SetParentNode before reparenting.
    /// </summary>
    public UI_ButtonNode lastParentNode;

    /// <summary>
    /// When false, OnClickDown and OnClickUp return early, so this node raises no click events and
    /// is not recorded as last clicked.
    /// </summary>
    public bool canClick = true;

    /// <summary>
    /// Gates drag target selection in OnDrag and DragMove.
    /// </summary>
    public bool canRevise=false;
    /// <summary>
    /// Set to this in Awake and Create, and replaced with the parent's root in SetParentNode; Root
    /// falls back to this when it is null.
    /// </summary>
    UI_ButtonNode root;
    public UI_ButtonNode Root
    {
        get
        {
            if (root!=null)
            {
                return root;
            }
            return this;
        }
    }
    /// <summary>
    /// Deferred layout flag: Update calls UpdateNode once and clears it, so several structural
    /// changes in one frame cost one layout pass.
    /// </summary>
    public bool updateNode;
    //当前是否为数组节点
    bool isArray;
    public bool IsArray {
        get
        {
            return isArray;
        }
        set
        {
            if (value&& list==null)
            {
                list = new List<UI_ButtonNode>();
            }
            isArray = value;
            // Turning array mode off shrinks the shrink button to 1 by 1 at the origin instead of
            // removing its rect, so it adds almost nothing to the width sum in UpdateRtSize;
            // turning it on gives it 10 by 10 at x 5.
            if (isArray)
            {
                shrinkButton.enabled = true;
                shrinkButton.image.enabled = true;
                shrinkNode.sizeDelta = new Vector2(10, 10);
                shrinkNode.anchoredPosition=new Vector2(5, 0);
            }
            else
            {
                shrinkButton.enabled = false;
                shrinkButton.image.enabled = false;
                shrinkNode.sizeDelta = new Vector2(1, 1);
                shrinkNode.anchoredPosition = new Vector2(0, 0);
            }
        }
    }
    public object target;
    //当前节点值
    object value_;
    public object value {
        get{
            return value_;
        }
        set{
            value_ = value;
        }
    }
    /// <summary>
    /// Non-null only when value is an ObjectData; ObjectDataSort uses this to pick the children
    /// that carry an index.
    /// </summary>
    public ObjectData od
    {
        get {
            if (value is ObjectData)
            {
                return value as ObjectData;
            }
            return null;
        }
    }
    //当前节点类型，主要用于分类
    public string classify;
    //当前节点类型
    public object type;
    /// <summary>
    /// String form of type, which SetParentNode copies from the parent; null when no type is set.
    /// </summary>
    public string Type
    {
        get
        {
            if (type==null)
            {
                return null;
            }
            return type.ToString();
        }
    }
    public delegate void D_Callback(UI_ButtonNode bn);
    public event D_Callback E_OnDelete;
    public event D_Callback E_OnClick;
    public event D_Callback E_OnClickUp;
    public event D_Callback E_OnRightClick;
    public event D_Callback E_OnDoubleClick;

    /// <summary>
    /// Receives the dragged node and the node it was dropped on.
    /// </summary>
    public delegate void D_EndDrag(UI_ButtonNode bn, UI_ButtonNode target);
    public event D_EndDrag E_OnEndDrag;

    /// <summary>
    /// Extent of the whole subtree as computed by UpdateNode; assigning it raises E_OnUpdateSize.
    /// </summary>
    Vector2 totalSize;//整个节点的大小
    public Vector2 TotalSize
    {
        get
        {
            return totalSize;
        }
        set
        {
            totalSize = value;
            if (E_OnUpdateSize != null)
            {
                E_OnUpdateSize(value);
            }
        }
    }
    public delegate void D_Vector2(Vector2 size);
    public event D_Vector2 E_OnUpdateSize;
    //最后添加的节点
    UI_ButtonNode lastAddNode;
    /// <summary>
    /// These four values are written on Root, so read them from the root node; on other nodes they
    /// keep their defaults unless that node was itself a root.
    /// </summary>
    public UI_ButtonNode LastAddNode
    {
        get
        {
            return lastAddNode;
        }
    }
    //最后点击的节点
    UI_ButtonNode lastClickNode;
    public UI_ButtonNode LastClickNode
    {
        get
        {
            return lastClickNode;
        }
    }
    //最后删除节点所属的父级
    UI_ButtonNode lastDeleteNodeParentNode;
    public UI_ButtonNode LastDeleteNodeParentNode
    {
        get
        {
            return lastDeleteNodeParentNode;
        }
    }
    //最后删除节点所在的索引
    int lastDeleteNodeIndex;
    /// <summary>
    /// Index the deleted node had in its parent's list, captured before removal; 0 when it had no
    /// parent.
    /// </summary>
    public int LastDeleteNodeIndex
    {
        get
        {
            return lastDeleteNodeIndex;
        }
    }

    //是否可以编辑节点
    public bool canAddNode = true;
    //是否可以删除节点
    public bool canDelete = true;
    /// <summary>
    /// Static, so shared by every tree: it marks that Find_ is still skipping matches until it
    /// passes startBN.
    /// </summary>
    private static bool useStartBN = false;
    /// <summary>
    /// 根据路径得到节点
    /// </summary>
    /// <param name="detectionSymbol">是否检测path中是否带有“/”</param>
    public UI_ButtonNode GetClassificationNode(string path,bool detectionSymbol = true)
    {
        detectionSymbol = false;
        if (path.IndexOf('/') >= 0 && detectionSymbol)
        {
            string [] ss= Tool.SplitString(path, '/');
            UI_ButtonNode curBN = this;
            for (int a = 0; a < ss.Length; a++)
            {
                curBN = curBN.GetClassificationNode(ss[a], false);
            }
            return curBN;
        }
        else
        {
            // Only direct children are checked; classify must equal path exactly and the child
            // must be an array node. Because AddClassify stores the full slash-joined path, a
            // child added with AddClassify("B") under a parent classified "A" is found with
            // GetClassificationNode("A/B"). Returns the first match, or null.
            for (int a=0;a<list.Count;a++)
            {
                if (list[a].classify==path&& list[a].IsArray)
                {
                    return list[a];
                }
            }
            return null;
        }
    }
    //获取所有与节点值相同的节点
    public T[] GetAllValue<T>()
    {
        // Results are gathered in the root's shared buffer, which is cleared on each call; the
        // returned array is a separate copy.
        if (root.allList==null)
        {
            root.allList = new List<UI_ButtonNode>();
        }
        root.allList.Clear();
        // Walks from this node, not from the root, in pre-order, so a node's own value comes
        // before its children's; null values are skipped and only values that are a T are kept.
        AddAllValue<T>();
        T [] result = new T[root.allList.Count];
        for (int a=0;a<root.allList.Count;a++)
        {
            result[a]=(T)root.allList[a].value;
        }
        return result;
    }
    private void AddAllValue<T>()
    {
        if (value!=null&& value is T)
        {
            root.allList.Add(this);
        }
        for (int a=0;a<list.Count;a++)
        {
            list[a].AddAllValue<T>();
        }
    }
    /// <summary>
    /// 判断是否是分类节点
    /// </summary>
    public bool IsClassify()
    {
        // True for any non-empty classify, which AddClassify sets on folder nodes.
        if (classify==null|| classify==string.Empty)
        {
            return false;
        }
        return true;
    }
    //根据值查找里面值类型等于type的节点
    public UI_ButtonNode Find(System.Type type)
    {
        // Exact runtime type match through GetType, so a value of a subclass of type is not found;
        // the depth-first pre-order walk returns the first hit.
        if (value!=null&&value.GetType()==type)
        {
            return this;
        }
        for (int a=0;a<list.Count;a++)
        {
            UI_ButtonNode bn= list[a].Find(type);
            if (bn!=null)
            {
                return bn;
            }
        }
        return null;
    }
    //根据值查找里面值等于value的节点
    public UI_ButtonNode Find(object value)
    {
        // A null value never matches anything.
        if (value == null)
        {
            return null;
        }
        // == on object compares references, so a boxed struct or an equal but distinct instance is
        // not found.
        if (this.value == value)
        {
            return this;
        }
        // Checks the recorded last clicked and last added nodes before walking the tree; those are
        // set on the root, so these checks take effect when called on the root.
        if (LastClickNode != null && LastClickNode.value == value)
        {
            return LastClickNode;
        }
        if (LastAddNode != null && LastAddNode.value == value)
        {
            return LastAddNode;
        }
        for (int a = 0; a < list.Count; a++)
        {
            UI_ButtonNode bn = list[a].Find(value);
            if (bn != null)
            {
                return bn;
            }
        }
        return null;
    }
    /// <summary>
    /// 查找当前节点下游是否存在节点文字包括或等于<paramref name="name"/>的节点
    /// </summary>
    /// <param name="name">名字</param>
    /// <param name="startBN">若存在该节点，则从该节点开始查,若没找到，则从父节点查找，设置为空则不起作用</param>
    public UI_ButtonNode Find(string name, UI_ButtonNode startBN = null)
    {
        // Resets the shared skip flag for this search; with startBN given, the walk ignores
        // matches until it reaches startBN.
        if (startBN != null)
        {
            useStartBN = true;
        }
        else
        {
            useStartBN = false;
        }
        return Find_(name, startBN);
    }
    private UI_ButtonNode Find_(string name, UI_ButtonNode startBN = null)
    {
        if (name==null || name==string.Empty)
        {
            return null;
        }
        // Case-insensitive substring test on the displayed text.
        if (text.text.ToLower().IndexOf(name.ToLower()) >=0)
        {
            // While skipping, a match is ignored, and skipping ends only when startBN itself is
            // reached and also matches, so the next match after it in pre-order is returned.
            // Example with pre-order A, B, C all showing "cat": Find("cat", A) skips A and returns
            // B. There is no wrap-around; if nothing matching follows startBN, null is returned.
            if (useStartBN)
            {
                if (startBN==this)
                {
                    useStartBN = false;
                }
            }
            else
            {
                return this;
            }
        }
        for (int a = 0; a < list.Count; a++)
        {
            UI_ButtonNode bn = list[a].Find_(name, startBN);
            if (bn != null)
            {
                return bn;
            }
        }
        return null;
    }

    private void Awake()
    {
        // A node starts as its own root until SetParentNode attaches it to a tree.
        root = this;
        inputField.onEndEdit.AddListener(OnInputTextEnd);
        inputField.onValueChanged.AddListener(OnInputText);
        iconSize = new Vector2(15, 15);
    }

    // Use this for initialization
    void Start()
    {
        // Re-applies the serialized isArray through the setter so the shrink button visuals match
        // it.
        IsArray = isArray;
        if (shrinkButton!=null)
        {
            shrinkButton.onClick.AddListener(OnClickShrinkButton);
        }
    }
    //按ObjectData中的索引对子节点排序
    public void ObjectDataSort()
    {
        if (list.Count <= 0)
        {
            return;
        }
        // Only children with an ObjectData index of 0 or more are reordered; the rest fill the
        // remaining positions in their existing relative order.
        List<UI_ButtonNode> sortList = new List<UI_ButtonNode>();
        for (int a = 0; a < list.Count; a++)
        {
            if (list[a].od != null && list[a].od.index >= 0)
            {
                sortList.Add(list[a]);
            }
        }
        // Exchange sort, ascending by index.
        for (int a = 0; a < sortList.Count; a++)
        {
            for (int b = a + 1; b < sortList.Count; b++)
            {
                if (sortList[a].od.index > sortList[b].od.index)
                {
                    UI_ButtonNode temp = sortList[a];
                    sortList[a] = sortList[b];
                    sortList[b] = temp;
                }
            }
        }
        // First each sorted child is moved to the end of the list only, leaving the transforms
        // alone, then each is inserted at its own index in ascending order, so later inserts do
        // not shift earlier ones. Example: [X(1), Y, Z(0)] becomes [Y, Z, X] after the first pass;
        // Z at 0 then gives [Z, Y, X] and X at 1 gives [Z, X, Y]. Indexes must not exceed the
        // child count minus one, or List.Insert throws.
        for (int a = 0; a < sortList.Count; a++)
        {
            sortList[a].SetIndex(sortList[a].parentNode.list.Count - 1, true);
        }
        for (int a = 0; a < sortList.Count; a++)
        {
            sortList[a].SetIndex(sortList[a].od.index, false);
        }
        // Recurses so every level of the subtree is sorted.
        for (int a = 0; a < list.Count; a++)
        {
            list[a].ObjectDataSort();
        }
        sortList.Clear();
        sortList = null;
    }
    //设置图标
    public void SetIconActive(bool be)
    {
        if (be)
        {
            // The visible icon gets the size Tool.GetSpriteSize returns for the 15 by 15 bound and
            // sits at x 5; hiding it shrinks the rect to 1 by 1 at the origin, which keeps it
            // nearly out of the UpdateRtSize width sum.
            icon.GetComponent<RectTransform>().sizeDelta = Tool.GetSpriteSize(icon.sprite, iconSize);
            icon.rectTransform.anchoredPosition = new Vector2(5, 0);
            icon.enabled = true;
        }
        else
        {
            icon.rectTransform.sizeDelta = new Vector2(1, 1);
            icon.rectTransform.anchoredPosition = new Vector2(0, 0);
            icon.enabled = false;
        }
    }
    public void SetSprite(Sprite sp)
    {
        icon.sprite = sp;
        // Assigning a sprite always shows the icon.
        SetIconActive(true);
    }
    public void SetIconColor(Color c)
    {
        icon.color = c;
    }
    /// <summary>
    /// 设置名字
    /// </summary>
    public void SetNameText(string name)
    {
        if (name==null)
        {
            // A null name zeroes only this node's width record; the root's shared column width is
            // not reduced.
            nameTextWidth = 0;
            nameText.text = string.Empty;
        }
        else
        {
            nameText.text = name;
            // Width propagation starts at the root so every node in the tree is considered.
            root.SetNameTextWidth(nameText.preferredWidth);
        }
    }
    //设置名字的显示宽度
    private void SetNameTextWidth(float width)
    {
        // The root keeps the largest width seen, and a narrower request is raised to it, so the
        // name column only grows. Example: names measuring 20, then 60, then 30 leave the column
        // at 60.
        if (root.nameTextWidth < width)
        {
            root.nameTextWidth = width;
        }
        else
        {
            width = root.nameTextWidth;
        }
        if (nameTextWidth < width)
        {
            nameTextWidth = width;
            // Rows without a name keep a 1 pixel wide name rect instead of the shared width.
            if (nameText.text!=string.Empty)
            {
                nameText.GetComponent<RectTransform>().sizeDelta = new Vector2(
                    nameTextWidth, nameText.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                nameText.GetComponent<RectTransform>().sizeDelta = new Vector2(
                    1, nameText.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
        for (int a = 0; a < list.Count; a++)
        {
            list[a].SetNameTextWidth(width);
        }
    }

    /// <summary>
    /// 设置显示文字
    /// </summary>
    public void SetText(string value)
    {
        if (value==null)
        {
            // Null is shown as the literal word Null.
            value = "Null";
        }
        // Alters rich-text size tags so they no longer act as size markup in the Text component.
        value = value.Replace("<size", "<@size");
        value = value.Replace("</size>", "[@/size]");
        this.text.text = value;
        (this.text).rectTransform.sizeDelta = new Vector2(text.preferredWidth+25, ((RectTransform)this.text.transform).sizeDelta.y);
        UpdateRtSize();
    }
    //设置图标的文字
    public void SetText(string name, string value)
    {
        if (name!=null)
        {
            // With a name present, the text moves 20 to the right, after the name column.
            this.text.rectTransform.anchoredPosition=new Vector2(20, 0);
        }
        else
        {
            this.text.rectTransform.anchoredPosition = new Vector2(0, 0);
        }
        SetNameText(name);
        SetText(value);
    }
    public string GetText()
    {
        return text.text;
    }
    //文字初始颜色
    Color textInitColor=new Color(0,0,0,1);
    public void SetTextInitColor(Color c)
    {
        textInitColor = c;
        SetTextColor(c);
    }
    public void SetTextColor()
    {
        text.color = textInitColor;
    }
    public void SetTextColor(Color c)
    {
        text.color = c;
    }
    public Color GetTextColor()
    {
        return text.color;
    }

    //设置背景颜色
    public void SetColor(Color c)
    {
        // Unity's bool conversion also treats a destroyed Image as absent.
        if (image)
        {
            image.color = c;
        }
    }
    public Color GetColor()
    {
        if (image)
        {
            return image.color;
        }
        // White is returned when there is no background image.
        return Color.white;
    }

    /// <summary>
    /// 创建节点
    /// </summary>
    public static UI_ButtonNode Create(Transform parent)
    {
        // Instantiates the node prefab from the given resource path under parent; the prefab must
        // carry a UI_ButtonNode component.
        UI_ButtonNode bn = OBJ.CreateUI("UI/GameEditor/UI_ButtonNode",parent).GetComponent<UI_ButtonNode>();
        return bn;
    }
    public static UI_ButtonNode CreateRoot(Transform parent, string text)
    {
        UI_ButtonNode bn = Create(parent, text);
        // A root is an array node so it can hold children; canRevise false keeps it from picking
        // drag targets.
        bn.IsArray = true;
        bn.canRevise = false;
        return bn;
    }
    public static UI_ButtonNode Create(Transform parent, string text, object value=null)
    {
        UI_ButtonNode bn = Create(parent);
        bn.SetText(text);
        bn.value = value;
        // A created node is its own tree root until it is attached to a parent.
        bn.root = bn;
        return bn;
    }

    //最后一个节点
    public UI_ButtonNode Add()
    {
        // Adding a child turns this node into an array node.
        if (!IsArray)
        {
            IsArray = true;
        }
        UI_ButtonNode bn;
        // Reuses a row from this node's own pool and resets its icon, texts, value, classify,
        // color and array state; that row's old children are destroyed outright, not pooled.
        if (DestroyList.Count >0)
        {
            bn = DestroyList[0];
            bn.gameObject.SetActive(true);
            bn.SetIconActive(false);
            bn.SetText(null, string.Empty);
            bn.value = null;
            bn.classify = null;
            bn.SetTextInitColor(new Color(0, 0, 0, 1));
            bn.ClearArray(true);
            bn.IsArray = false;
            DestroyList.RemoveAt(0);
        }
        else
        {
            // New rows are created inside the children container.
            bn = UI_ButtonNode.Create(this.array.transform);
        }
        // After attaching, the new child is recorded on the root and this node is expanded so the
        // child is visible.
        bn.SetParentNode(this);
        Root.lastAddNode = bn;
        OpenArray();
        return bn;
    }

    public UI_ButtonNode AddClassify(ClassifyData cd)
    {
        // The display text is cd.name, but classify is then replaced with cd.id instead of the
        // slash-joined path.
        UI_ButtonNode bn = AddClassify(cd.name);
        bn.classify = cd.id;
        bn.value = cd;
        return bn;
    }
    /// <summary>
    /// 添加一个分类,作为该节点的子节点添加
    /// </summary>
    public UI_ButtonNode AddClassify(string name)
    {
        // Only array nodes hold categories; a leaf forwards the request to its parent, and a leaf
        // without a parent returns null.
        if (IsArray)
        {
            UI_ButtonNode bn = AddArray(name);
            bn.SetSprite(SpriteManager.GetInstance().folder);
            bn.SetTextInitColor(Color.blue);
            string classify1 = name;
            if (this.classify!=null&&this.classify!=string.Empty)
            {
                // Example: under a node classified "Weapons", AddClassify("Swords") gives classify
                // "Weapons/Swords"; under an unclassified node it stays "Swords".
                classify1 = this.classify + '/'+ classify1;
            }
            bn.classify =classify1;
            return bn;
        }
        else if(parentNode)
        {
            return parentNode.AddClassify(name);
        }
        return null;
    }

    //最后一个节点
    public UI_ButtonNode AddArray(string text=null)
    {
        UI_ButtonNode bn = Add();
        bn.IsArray = true;
        bn.SetText(text);
        return bn;
    }
    //点击了该节点
    float clickTime;
    /// <summary>
    /// doubleClickTime_ is the remaining double-click window, counted down in Update;
    /// doubleClickTime is its length, 0.5 seconds.
    /// </summary>
    float doubleClickTime_;
    float doubleClickTime=0.5f;
    // Update is called once per frame
    void Update () {
        // Hold time of the left button, counted only on the node the root last recorded a press
        // on; OnPointerClick treats more than 0.5 seconds as a right click.
        if (Input.GetMouseButton(0)&& root.lastClickNode==this)
        {
            clickTime += Time.deltaTime;
        }
        if (doubleClickTime_>0)
        {
            doubleClickTime_ -= Time.deltaTime;
        }
        if (updateNode)
        {
            UpdateNode();
            updateNode = false;
        }
    }
    //设置当前节点的索引，自动放在被设置的位置,onlySetIndex表示只设置索引，不改变实际位置
    public void SetIndex(int index,bool onlySetIndex=false)
    {
        // A node without a parent is left unchanged.
        if (parentNode!=null)
        {
            for (int a = 0; a < parentNode.list.Count; a++)
            {
                if (parentNode.list[a] == this) //判断是否是要插入的节点
                {
                    parentNode.list.Remove(this);
                    // If this was the only child, the index is forced to 0, the only position
                    // List.Insert accepts on an empty list.
                    if (parentNode.list.Count <= 0)
                    {
                        index = 0;
                    }
                    // Any other index must lie between 0 and the remaining count, or List.Insert
                    // throws.
                    parentNode.list.Insert(index, this);
                    // With onlySetIndex the on-screen order is untouched; otherwise the transform
                    // sibling order follows and the parent is laid out again next frame.
                    if (!onlySetIndex)
                    {
                        transform.SetSiblingIndex(index);
                        parentNode.updateNode = true;
                    }
                    break;
                }
            }
        }
    }
    public int GetIndex()
    {
        if (parentNode != null)
        {
            for (int a = 0; a < parentNode.list.Count; a++)
            {
                if (parentNode.list[a] == this) //判断是否是要插入的节点
                {
                    return a;
                }
            }
        }
        // 0 is also returned for a node without a parent, so a first child and a detached node
        // give the same result.
        return 0;
    }

    /// <summary>
    /// 复制节点(值若是引用类型则引用复制，否则为值复制,注意若是类则需要有所有值都复制的构造函数),不接受类对象的属性
    /// </summary>
    public void Copy(UI_ButtonNode node)
    {
        if (node.value!=null)
        {
            // Value and type go through Tool.CopyOjbect; a null value or type in the source leaves
            // this node's own as it is.
            value = Tool.CopyOjbect(node.value);
        }
        if (node.type!=null)
        {
            type = Tool.CopyOjbect(node.type);
        }
        canRevise = node.canRevise;
        canAddNode = node.canAddNode;
        canDelete = node.canDelete;
        IsArray = node.IsArray;
        SetText(node.text.text);
        SetColor(node.GetColor());
        SetTextColor(node.GetTextColor());
        // Existing children are pooled first, then one new child is added per source child and
        // copied recursively, so the copy's subtree mirrors the source.
        ClearArray(false);
        for (int a=0;a<node.list.Count;a++)
        {
            Add().Copy(node.list[a]);
        }
    }

    //设置节点所属
    public void SetParentNode(UI_ButtonNode parentNode)
    {
        // The Contains check lets a node that is missing from its old parent's list be reattached
        // without error.
        lastParentNode = this.parentNode;
        if (this.parentNode&&this.parentNode.list.Contains(this))
        {
            this.parentNode.list.Remove(this);
        }
        transform.SetParent(parentNode.array.transform);
        this.parentNode = parentNode;
        this.type = parentNode.type;
        // The new root is pushed only to direct children; deeper descendants keep the root they
        // had.
        this.root = parentNode.root;
        for (int a=0;a<list.Count;a++)
        {
            list[a].root = root;
        }
        // Appended as the last child; the parent is expanded and the root is laid out again next
        // frame.
        parentNode.list.Add(this);
        parentNode.OpenArray();
        Root.updateNode = true;
    }

	public UI_ButtonNode Add(string text, object value = null)
    {
        UI_ButtonNode bn = Add();
        bn.SetText(text);
        bn.value = value;
        return bn;
    }
    //获取节点在根节点中的x偏移
    float GetXOffset()
    {
       // Horizontal position relative to the root row, which reflects the indent depth; UpdateNode
       // adds it so the subtree width covers indented rows.
       return Tool.GetUILocalPos(Root.rt, rt).x;
    }
    //设置输入框的大小适应文本
    private void SetInputRtSize()
    {
        if (inputField==null)
        {
            return;
        }
        // Example: input text 40 wide gives 65, which is raised to the 100 minimum.
        float x = inputField.preferredWidth+25;
        if (x<100)
        {
            x = 100;
        }
        rt.sizeDelta = new Vector2(x, rt.sizeDelta.y);
    }

    /// <summary>
    /// 通过获取文本自动调整宽
    /// </summary>
    public void UpdateRtSize()
    {
        // While the input field is open, the width set by SetInputRtSize is kept.
        if (inputField.gameObject.activeSelf)
        {
            return;
        }
        // Width is the sum of each part's width plus its x offset: shrink button, icon, the root's
        // shared name column and the text. Example: shrink button 10 at 5, icon 15 at 5, name
        // column 60, text 80 at 20 gives 195.
        rt.sizeDelta = new Vector2(shrinkButton.GetComponent<RectTransform>().sizeDelta.x+ shrinkButton.GetComponent<RectTransform>().anchoredPosition.x+
            icon.rectTransform.sizeDelta.x+ icon.rectTransform.anchoredPosition.x + root.nameTextWidth +
            text.rectTransform.anchoredPosition.x+ text.rectTransform.sizeDelta.x,
            rt.sizeDelta.y);
        // The input field starts 20 in when the icon is shown, leaving the icon uncovered.
        if (icon.enabled)
        {
            inputField.GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
        }
        else
        {
            inputField.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        }
    }
    //获取节点在编辑区的当前位置
    public Vector2 GetPos()
    {
        return Tool.GetUILocalPos(Root.rt, rt);
    }
    /// <summary>
    /// 更新Node大小
    /// </summary>
    public Vector2 UpdateNode()
    {
        Vector2 size = Vector2.zero;
        UpdateRtSize();
        size = rt.sizeDelta;
        // Starts from this row's height, with the width measured from the root's left edge.
        size.x= rt.sizeDelta.x+ GetXOffset();
        // A collapsed array contributes only its own row.
        if (IsArray && array.gameObject.activeSelf) //数组
        {
            float h = 0;
            for (int a = 0; a < list.Count; a++)
            {
                Vector2 s = list[a].UpdateNode();
                if (s.x > size.x)
                {
                    size.x = s.x;
                }
                size.y += s.y;
                // Children are stacked downward from y 0 inside the array container; the total
                // width is the widest descendant and the heights add up. Example: a 20 high row
                // with children 20 and 60 high places them at 0 and -20 and reports a height of
                // 100.
                list[a].rt.anchoredPosition = new Vector2(0, h);
                h = h - s.y;
            }
        }
        TotalSize = size;
        return size;
    }
    //删除列表，通过该列表可以获取没有删除，但是没有用处的节点
    private List<UI_ButtonNode> destroyList;
    /// <summary>
    /// Pool of deactivated rows that Add on this node reuses; Delete puts a node into its parent's
    /// pool, and ClearArray into the pool of the node being cleared.
    /// </summary>
    private List<UI_ButtonNode> DestroyList
    {
        get
        {
            if (destroyList == null)
            {
                destroyList = new List<UI_ButtonNode>();
            }
            return destroyList;
        }
    }

    /// <summary>
    /// 清空数组
    /// </summary>
    public void ClearArray(bool destroy=false)
    {
        if (list==null)
        {
            return;
        }
        for (int a=0;a<list.Count;a++)
        {
            // With destroy, the child objects are destroyed; without it, each child is deactivated
            // and pooled here, and its own children are pooled recursively into its pool.
            if (destroy)
            {
                Destroy(list[a].gameObject);
            }
            else
            {
                list[a].gameObject.SetActive(false);
                DestroyList.Add(list[a]);
                if (list[a].IsArray)
                {
                    list[a].ClearArray();
                }
            }
        }
        list.Clear();
    }

    /// <summary>
    /// 删除当前节点
    /// </summary>
    /// <param name="destroy">是否直接删除，否则放在等待列表中以备后续来复用</param>
    public void Delete(bool destroy = false)
    {
        // Parent and index are recorded on the root before removal, so the index is the node's
        // position at the moment of deletion.
        Root.lastDeleteNodeParentNode = parentNode;
        Root.lastDeleteNodeIndex = GetIndex();
        if (parentNode!=null)
        {
            parentNode.list.Remove(this);
            if (!destroy)
            {
                // Pooled in the parent's pool so the parent's next Add can reuse it.
                parentNode.DestroyList.Add(this);
            }
        }
        if (destroy)
        {
            Destroy(this.gameObject);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        // Deleting the root itself schedules no relayout.
        if (Root != this)
        {
            Root.updateNode = true;
        }
    }
    //点击了缩略按钮
    public void OnClickShrinkButton()
    {
        // Toggles based on whether the children container is active.
        if (array.gameObject.activeSelf)
        {
            CloseArray();
        }
        else
        {
            OpenArray();
        }
    }
    public void OpenArray()
    {
        // Already open: returns early and skips a redundant layout pass.
        if (array.gameObject.activeSelf)
        {
            return;
        }
        array.gameObject.SetActive(true);
        // The shrink button's rotation marks the state: 0 degrees when open, 90 degrees when
        // closed.
        shrinkButton.transform.eulerAngles = new Vector3(0,0,0);
        // Layout runs immediately from the root instead of waiting for the updateNode flag.
        Root.UpdateNode();
    }
    public void CloseArray()
    {
        if (!array.gameObject.activeSelf)
        {
            return;
        }
        array.gameObject.SetActive(false);
        shrinkButton.transform.eulerAngles = new Vector3(0, 0, 90);
        Root.UpdateNode();
    }

    /// <summary>
    /// 打开输入框
    /// </summary>
    public void OpenInputField()
    {
        inputField.gameObject.SetActive(true);
        text.gameObject.SetActive(false);
        inputField.text = text.text;
        // Selecting the input sends keyboard input to it; moving it to the last sibling draws it
        // above the other parts of the row.
        EventSystem.current.SetSelectedGameObject(inputField.gameObject);
        SetInputRtSize();
        inputField.transform.SetSiblingIndex(inputField.transform.parent.childCount-1);
    }
    public event D_Callback E_OnUpdateNode;
    public void UpdateAllNode()
    {
        // Raised on each node's own event, not the root's, in pre-order down the subtree.
        if (E_OnUpdateNode!=null)
        {
            E_OnUpdateNode(this);
        }
        for (int a=0;a<list.Count;a++)
        {
            list[a].UpdateAllNode();
        }
    }

    //输入正在修改
    private void OnInputText(string value)
    {
        // The row width follows the text while typing.
        SetInputRtSize();
    }
    public delegate void D_NodeString(UI_ButtonNode bn, string str);
    public event D_NodeString E_OnInputTextEnd;
    //输入修改结束
    private void OnInputTextEnd(string value)
    {
        // Raised only when the edited text differs from the shown text; the shown text is not
        // updated here, so a subscriber has to apply the new value, for instance with SetText.
        if (E_OnInputTextEnd != null&&value!=text.text)
        {
            E_OnInputTextEnd(this, value);
        }
        text.gameObject.SetActive(true);
        inputField.gameObject.SetActive(false);
        UpdateRtSize();
        // All subscribers are dropped after each edit, so a handler must be attached again before
        // every OpenInputField.
        E_OnInputTextEnd = null;
    }



    public void OnPointerDown(PointerEventData eventData)
    {
        // A press counts as a click down at once; click up and double-click handling happen in
        // OnPointerClick.
        OnClickDown();
    }
    public void OnClick()
    {
        // Lets code simulate a full click without pointer input.
        OnClickDown();
        OnClickUp();
    }
    public void OnClickDown()
    {
        if (!canClick)
            return;
        // Clearing the previous node's window means clicking A, then B, then A again within 0.5
        // seconds is not taken as a double click on A.
        if (root.lastClickNode && root.lastClickNode != this)
        {
            root.lastClickNode.doubleClickTime_ = 0;
        }
        clickTime = 0;
        root.lastClickNode = this;
        if (root.E_OnClick!=null)
        {
            root.E_OnClick(this);
        }
    }
    public void OnClickUp()
    {
        if (!canClick)
            return;
        if (root.E_OnClickUp != null)
        {
            root.E_OnClickUp(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // On a left release, a second click inside the open window counts as a double click;
        // otherwise a 0.5 second window is opened.
        if (Input.GetMouseButtonUp(0))
        {
            OnClickUp();
            if (doubleClickTime_>0)
            {
                OnDoubleClick();
            }
            else
            {
                doubleClickTime_ = doubleClickTime;
            }
        }
        // A right release or a left hold longer than 0.5 seconds both give a right click, so a
        // long left press raises both OnClickUp and OnRightClick.
        if (Input.GetMouseButtonUp(1)|| clickTime>0.5f)
        {
            OnRightClick();
        }
        clickTime = 0;
    }
    //双击点击事件
    public void OnDoubleClick()
    {
        // Without a root handler, double clicking an array node toggles it open or closed.
        if (root.E_OnDoubleClick != null)
        {
            root.E_OnDoubleClick(this);
        }
        else if (IsArray)
        {
            OnClickShrinkButton();
        }
    }
    //右击事件
    public void OnRightClick()
    {
        if (root.E_OnRightClick != null)
        {
            root.E_OnRightClick(this);
        }
    }

    //开始拖拽
    public void OnBeginDrag(PointerEventData eventData)
    {
    }
    UI_ButtonNode dragTarget;
    public void OnDrag(PointerEventData eventData)
    {
        if (!canRevise)
            return;
        GameObject curPointObj = eventData.pointerEnter;
        if (curPointObj != null)
        {
            // The node under the pointer is found by walking up from the hit object; the previous
            // target's background is set to transparent white, whatever color it had before.
            var node = curPointObj.GetComponentInParent<UI_ButtonNode>();
            if (dragTarget && node != dragTarget)
            {
                dragTarget.SetColor(new Color(1, 1, 1, 0));
            }
            // The target may be this node itself; OnEndDrag ignores that case.
            dragTarget = node;

            if (dragTarget == null)
                return;
            dragTarget.SetColor(Color.yellow);
        }
    }
    //结束拖拽
    public void OnEndDrag(PointerEventData eventData)
    {
        if (dragTarget)
        {
            dragTarget.SetColor(new Color(1, 1, 1, 0));
            // Reports the dragged node and the drop target through the root's event; the tree
            // itself is not changed here.
            if (dragTarget != this)
            {
                if (root.E_OnEndDrag != null)
                {
                    root.E_OnEndDrag(this, dragTarget);
                }
            }
        }
    }
    //拖动前移
    void DragMove(PointerEventData eventData)
    {
        // Raises E_OnEndDrag at once for the node under the pointer, without highlighting it.
        if (!canRevise)
            return;
        GameObject curPointObj = eventData.pointerEnter;
        if (curPointObj != null)
        {
            var node = curPointObj.GetComponentInParent<UI_ButtonNode>();
            if (node == null)
                return;
            if (root.E_OnEndDrag != null)
            {
                root.E_OnEndDrag(this, node);
            }
        }
    }
}
