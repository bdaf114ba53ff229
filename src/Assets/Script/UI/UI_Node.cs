/*
 * Provides a node for keyboard and gamepad navigation. Each node links to neighbours in four
 * directions, set by hand or filled once from Unity's Selectable navigation, and the
 * Left/Right/Up/Down properties skip inactive or disabled neighbours. UI_NodeManager calls
 * Control_Move to step to a neighbour and Confirm to send a synthetic click to the node's Button,
 * Dropdown or Toggle. After a dropdown opens, ConfirmEnd chains its option toggles and gives them
 * their own node manager. Pointer enter and click feed mouse use into the same manager unless
 * onlyUseKeyControl is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Node : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{

    public UI_Node left;
    public UI_Node right;
    public UI_Node up;
    public UI_Node down;

    /// <summary>
    /// Holds the last move direction, with each component clamped to -1, 0 or 1. Update uses x to
    /// slide a slider, and the manager zeroes it when selection leaves this node.
    /// </summary>
    public Vector2 axis;

    UI_NodeManager nm;
    Button button;
    Slider slider;
    Dropdown dropdown;
    Toggle toggle;
    public Image image;
    public RectTransform rt;
    /// <summary>
    /// Holds the ratio of the rect size to the sprite's native size, set in Awake. The manager
    /// multiplies swapped sprite sizes by it; a 200x100 rect on a 100x50 sprite gives (2, 2).
    /// </summary>
    public Vector2 sizeScale = Vector2.one;

    public Sprite defSprite;
    public Sprite selectedSprite;
    public bool useNodeScale = true;

    public bool onlyUseKeyControl = false;

    /// <summary>
    /// If the linked node is inactive (by its own activeSelf flag) or disabled, follows that node's
    /// Left link in turn, so runs of hidden nodes are skipped; the result is null when the chain
    /// runs out.
    /// </summary>
    public UI_Node Left
    {
        get
        {
            if (left != null)
            {
                if (!left.gameObject.activeSelf || !left.enabled)
                {
                    return left.Left;
                }
            }
            return left;
        }
    }

    public UI_Node Right
    {
        get
        {
            if (right != null)
            {
                if (!right.gameObject.activeSelf || !right.enabled)
                {
                    return right.Right;
                }
            }
            return right;
        }
    }
    public UI_Node Up
    {
        get
        {
            if (up != null)
            {
                if (!up.gameObject.activeSelf || !up.enabled)
                {
                    return up.Up;
                }
            }
            return up;
        }
    }
    public UI_Node Down
    {
        get
        {
            if (down != null)
            {
                if (!down.gameObject.activeSelf || !down.enabled)
                {
                    return down.Down;
                }
            }
            return down;
        }
    }

    private void Awake()
    {
        button = GetComponentInChildren<Button>();
        slider = GetComponentInChildren<Slider>();
        dropdown = GetComponentInChildren<Dropdown>();
        toggle = GetComponentInChildren<Toggle>();

        image = GetComponent<Image>();
        rt = GetComponent<RectTransform>();

        if (image && image.sprite)
        {
            sizeScale = image.sprite.rect.size;
            sizeScale = new Vector2(rt.sizeDelta.x / sizeScale.x, rt.sizeDelta.y / sizeScale.y);
            defSprite = image.sprite;
        }
    }
    void Start()
    {
        nm = GetComponentInParent<UI_NodeManager>();

        // Defers AutoSet instead of calling it here, so other nodes have run Start and set their
        // nm before AutoSet compares managers.
        Invoke("AutoSet", 0);
    }

    void AutoSet()
    {
        // Any hand-set link turns auto-linking off for all four directions. Otherwise each
        // direction takes the Selectable that Unity's navigation finds, but only if it carries a
        // UI_Node under the same manager.
        if (left != null || right != null || up != null || down != null)
        {
            return;
        }

        Selectable s = GetComponent<Selectable>();
        if (s)
        {
            if (up == null)
            {
                Selectable s2 = s.FindSelectableOnUp();
                if (s2)
                {
                    UI_Node n = s2.GetComponent<UI_Node>();
                    if (n && n.nm == nm)
                    {
                        up = n;
                    }
                }
            }
            if (down == null)
            {
                Selectable s2 = s.FindSelectableOnDown();
                if (s2)
                {
                    UI_Node n = s2.GetComponent<UI_Node>();
                    if (n && n.nm == nm)
                    {
                        down = n;
                    }
                }
            }
            if (left == null)
            {
                Selectable s2 = s.FindSelectableOnLeft();
                if (s2)
                {
                    UI_Node n = s2.GetComponent<UI_Node>();
                    if (n && n.nm == nm)
                    {
                        left = n;
                    }
                }
            }
            if (right == null)
            {
                Selectable s2 = s.FindSelectableOnRight();
                if (s2)
                {
                    UI_Node n = s2.GetComponent<UI_Node>();
                    if (n && n.nm == nm)
                    {
                        right = n;
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (axis != Vector2.zero)
        {
            if (slider)
            {
                // Holding a horizontal direction moves the slider one unit per unscaled second, so
                // it still moves when timeScale is 0; holding x = 1 for 0.5 s raises the value by
                // 0.5.
                slider.value += axis.x * Time.unscaledDeltaTime;
            }
        }
    }

    public bool IsUnitySprite()
    {
        // Returns true when the image has no sprite or uses the sprite named "UISprite", falling
        // back to the button's image when the node has none.
        Image i = image;
        if (i == null && button != null)
        {
            i = button.image;
        }
        if (i)
        {
            if (i.sprite == null || i.sprite.name == "UISprite")
            {
                return true;
            }
        }
        return false;
    }
    public void SetColor(Color c)
    {
        Image i = image;

        if (i == null && button != null)
        {
            i = button.image;
        }

        if (i == null)
        {
            return;
        }

        i.color = c;
    }



    public void Control_Move(Vector2 v, UI_NodeManager nm)
    {
        axis = v;

        if (axis.x > 0)
        {
            axis.x = 1;
        }
        else if (axis.x < 0)
        {
            axis.x = -1;
        }

        if (axis.y > 0)
        {
            axis.y = 1;
        }
        else if (axis.y < 0)
        {
            axis.y = -1;
        }

        // Horizontal and vertical steps are checked separately. With both components nonzero, the
        // vertical step also runs and uses this node's Up/Down, not the links of the node just
        // selected.
        if (v.x > 0 && Right)
        {
            nm.SetCurrentNode(Right);
        }
        else
        if (v.x < 0 && Left)
        {
            nm.SetCurrentNode(Left);
        }

        if (v.y > 0 && Up)
        {
            nm.SetCurrentNode(Up);
        }
        else
        if (v.y < 0 && Down)
        {
            nm.SetCurrentNode(Down);
        }


    }

    public void Confirm()
    {
        // Only the first of Button, Dropdown and Toggle found in Awake receives the synthetic
        // click.
        PointerEventData pe = new PointerEventData(EventSystem.current);

        if (button)
        {
            button.OnPointerClick(pe);
        }
        else
        if (dropdown)
        {
            dropdown.OnPointerClick(pe);
        }
        else
        if (toggle)
        {
            toggle.OnPointerClick(pe);
        }

        ConfirmEnd();
    }

    void ConfirmEnd()
    {
        // After a dropdown click, the object EventSystem has selected is taken as an item of the
        // opened list. Every toggle under its parent gets a node, chained top to bottom.
        // AddComponent runs the new manager's OnEnable at once, moving input handlers to it, and
        // its Start later applies the first option as current node.
        if (dropdown)
        {
            GameObject obj = EventSystem.current.currentSelectedGameObject;
            GameObject root = obj.transform.parent.gameObject;
            Toggle[] tggs = root.GetComponentsInChildren<Toggle>();

            if (tggs.Length > 0)
            {
                for (int i = 0; i < tggs.Length; ++i)
                {
                    UI_Node node = tggs[i].gameObject.AddComponent<UI_Node>();

                    if (i > 0)
                    {
                        // Only up/down links are made, and the first toggle has no up neighbour.
                        node.up = tggs[i - 1].GetComponent<UI_Node>();
                        node.up.down = node;
                    }
                }

                UI_NodeManager firstNm = root.AddComponent<UI_NodeManager>();

                firstNm.currentNode = tggs[0].GetComponent<UI_Node>();
            }
        }
    }

    /// <summary>
    /// Returns true when n is this node or can be reached by repeatedly following one direction's
    /// raw links from here. Each walk stops at null or when it returns to this node. For example,
    /// with A.down = B and B.down = C, A.AssociationNode(C) is true, but it is false when checkDown
    /// is off and no other chain reaches C.
    /// </summary>
    public bool AssociationNode(UI_Node n, bool checkUp = true, bool checkDown = true, bool checkLeft = true, bool checkRight = true)
    {
        if (n == null)
            return false;

        if (n == this)
            return true;

        UI_Node t = up;
        while (t != null && checkUp)
        {
            if (t == this)
                break;

            if (t == n)
                return true;

            t = t.up;
        }
        t = down;
        while (t != null && checkDown)
        {
            if (t == this)
                break;

            if (t == n)
                return true;

            t = t.down;
        }
        t = left;
        while (t != null && checkLeft)
        {
            if (t == this)
                break;

            if (t == n)
                return true;

            t = t.left;
        }
        t = right;
        while (t != null && checkRight)
        {
            if (t == this)
                break;

            if (t == n)
                return true;

            t = t.right;
        }

        return false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onlyUseKeyControl)
        {
            return;
        }

        // Hovering selects this node in its manager unless the node is key-only.
        if (nm)
        {
            nm.SetCurrentNode(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onlyUseKeyControl)
        {
            return;
        }

        // A real click already reached the UI component, so only the dropdown follow-up runs here,
        // not Confirm.
        ConfirmEnd();
    }
}
