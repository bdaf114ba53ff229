/*
 * Routes keyboard and gamepad input to UI_Node components and tracks the selected one. Enabled
 * managers form a static stack. OnEnable unhooks the previous top manager from the players' input
 * events and hooks this one; OnDisable removes it and, if it was on top, hands the events back to
 * the new top. XInput.CloseControlInput runs when the first manager is enabled and
 * OpenControlInput when the last is disabled. Direction input steps through the current node,
 * repeating after a delay; Interaction confirms; SetCurrentNode restyles the old and new nodes;
 * Esc on the newest manager raises E_OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_NodeManager : MonoBehaviour
{
    public bool useNodeScaleLoop = false;
    public bool useNodeColor = false;
    public bool useNodeScale = true;
    public bool useKeyControl = true;

    bool closeKeyControl = false;
    /// <summary>
    /// Holds the input sources chosen in Awake: none, the only player's, or with several players
    /// the first local one (or the first player when not connected). With several players and none
    /// local, the single slot stays null.
    /// </summary>
    private PlayerInput[] pis;

    /// <summary>
    /// Points to the manager on top of the stack, the only one that reacts to Esc.
    /// </summary>
    static UI_NodeManager currentNM = null;

    /// <summary>
    /// Counts frames before the current node is pushed into EventSystem. UpdateEventSystem sets it
    /// to 1, the next Update lowers it to 0, and the Update after that selects the node and leaves
    /// it at -1.
    /// </summary>
    int updateEventSystemFrame = -1;

    static UI_NodeManager lastNM = null;
    bool isQuit = false;
    public UI_Node currentNode = null;
    public ScrollRect currentSR = null;

    public bool CloseKeyControl
    {
        get { return closeKeyControl; }
        set { closeKeyControl = value; }
    }

    public delegate void D_OnClose();
    public event D_OnClose E_OnClose;

    public delegate void D_OnUseKeySelectNode(UI_Node n);
    public event D_OnUseKeySelectNode E_OnUseKeySelectNode;

    public delegate void D_OnUseKeyConfirmNode(UI_Node n);
    public event D_OnUseKeyConfirmNode E_OnUseKeyConfirmNode;

    private void Awake()
    {

        if (PlayerManager.GetInstance().list.Count <= 0)
        {
            PlayerManager.Create();
        }

        if (PlayerManager.GetInstance().list.Count <= 0)
        {
            pis = new PlayerInput[0];
        }
        else
        if (PlayerManager.GetInstance().list.Count <= 1)
        {
            pis = new PlayerInput[1] { PlayerManager.GetInstance().list[0].GetPlayerInput() };
        }
        else
        {
            pis = new PlayerInput[1];
            for (int i = 0; i < PlayerManager.GetInstance().list.Count; ++i)
            {
                if (!NetManager.GetInstance().IsConnect() || PlayerManager.GetInstance().list[i].IsLocalPlayer)
                {
                    pis[0] = PlayerManager.GetInstance().list[i].GetPlayerInput();
                    break;
                }
            }
        }

    }
    void Start()
    {
        // Applies the inspector-set node with its styling. The child fallback is only assigned, so
        // it isn't styled or selected in EventSystem until SetCurrentNode runs again.
        SetCurrentNode(currentNode, false);

        if (currentNode == null)
        {
            currentNode = GetComponentInChildren<UI_Node>();
        }
    }

    public void UpdateEventSystem()
    {
        updateEventSystemFrame = 1;
    }

    private void Update()
    {
        if (currentNode && updateEventSystemFrame >= 0)
        {
            if (updateEventSystemFrame <= 0)
            {
                EventSystem.current.SetSelectedGameObject(currentNode.gameObject);
            }
            updateEventSystemFrame--;
        }

        if (currentSR)
        {
            Vector2 v = moveAxis;
            v.x = 0;

            // Scrolls by the vertical axis once per frame, not per second; holding up (y = 1)
            // lowers the content's y by 1 unit each frame.
            currentSR.content.anchoredPosition -= v;
        }

        if (useMove)
        {
            // Handles auto-repeat after a press. The 0.3 s start delay counts down first, then a
            // step fires each time 0.1 s has built up, in scaled time, so repeat stops while
            // timeScale is 0.
            if (continuationMoveStartTime_ <= 0)
            {
                if (continuationMoveTime_ >= continuationMoveTime)
                {
                    Control_NodeMove(moveAxis);
                    continuationMoveTime_ = 0;
                }
                else
                {
                    continuationMoveTime_ += Time.deltaTime;
                }
            }
            else
            {
                continuationMoveStartTime_ -= Time.deltaTime;
            }
        }


        // Esc closes only the top manager.
        if (XInput.IsPressEscKey(0) && currentNM == this)
        {
            Close();
        }

    }

    public virtual void Close()
    {
        if (E_OnClose != null)
        {
            E_OnClose();
        }
    }

    /// <summary>
    /// Stores enabled managers in enable order, with the newest last.
    /// </summary>
    static List<UI_NodeManager> nodeManagerList = new List<UI_NodeManager>();

    public static int NMCount
    {
        get
        {
            return nodeManagerList.Count;
        }
    }

    private void OnApplicationQuit()
    {
        isQuit = true;
    }
    private void OnEnable()
    {
        lastNM = null;
        if (nodeManagerList.Count > 0)
        {
            lastNM = nodeManagerList[nodeManagerList.Count - 1];
        }
        else XInput.CloseControlInput();

        nodeManagerList.Add(this);

        if (lastNM)
        {
            for (int i = 0; i < pis.Length; ++i)
            {
                pis[i].E_InputAxis_IC -= lastNM.Control_Move;
                pis[i].E_Input_IC -= lastNM.Control;
            }
        }

        for (int i = 0; i < pis.Length; ++i)
        {
            pis[i].E_InputAxis_IC += Control_Move;
            pis[i].E_Input_IC += Control;
        }

        currentNM = this;
    }

    private void OnDisable()
    {
        // Only the top manager holds the input handlers, so they are handed to the new top only
        // when this one was on top; otherwise the new top already has them.
        bool wasTop = nodeManagerList.Count > 0 && nodeManagerList[nodeManagerList.Count - 1] == this;
        nodeManagerList.Remove(this);
        lastNM = null;
        currentNM = null;

        if (nodeManagerList.Count > 0)
        {
            lastNM = nodeManagerList[nodeManagerList.Count - 1];
            currentNM = lastNM;
        }
        else XInput.OpenControlInput();


        if (lastNM)
        {
            for (int i = 0; wasTop && i < pis.Length; ++i)
            {
                pis[i].E_InputAxis_IC += lastNM.Control_Move;
                pis[i].E_Input_IC += lastNM.Control;
            }

            // Reapplies styling to the manager now on top, but not during a scene load or
            // application quit.
            if (!Scene.IsLoadScene && !isQuit)
            {
                lastNM.SetCurrentNode(lastNM.currentNode, false);
            }
        }

        for (int i = 0; i < pis.Length; ++i)
        {
            pis[i].E_InputAxis_IC -= Control_Move;
            pis[i].E_Input_IC -= Control;
        }


    }

    public bool CanControl
    {
        get
        {
            if (!useKeyControl)
                return false;

            // Input is ignored while an InputField is selected, so typing doesn't move the
            // selection.
            if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
                return false;

            return true;
        }
    }

    bool useMove = false;
    bool isUseKeySelectNode = false;
    float continuationMoveStartTime = 0.3f;
    float continuationMoveStartTime_ = 0;
    float continuationMoveTime = 0.1f;
    float continuationMoveTime_ = 0;
    Vector2 moveAxis;
    void Control_Move(Vector2 v)
    {
        if (!CanControl)
            return;

        // Keeps only the dominant axis, so (0.8, 0.3) becomes (0.8, 0); equal magnitudes keep
        // both.
        if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
        {
            v.y = 0;
        }
        else if (Mathf.Abs(v.y) > Mathf.Abs(v.x))
        {
            v.x = 0;
        }

        moveAxis = v;

        // The first nonzero input steps at once and starts the delay; while held, later calls only
        // update moveAxis; a zero input stops repeating.
        if (v != Vector2.zero)
        {
            if (useMove)
                return;

            useMove = true;
            continuationMoveStartTime_ = continuationMoveStartTime;
        }
        else
        {
            useMove = false;
            continuationMoveStartTime_ = 0;
        }

        if (!CloseKeyControl)
        {
            Control_NodeMove(v);
        }
    }
    void Control_NodeMove(Vector2 v)
    {
        if (currentNode)
        {
            // Marks the step as key-driven so SetCurrentNode raises E_OnUseKeySelectNode, and
            // clears the mark even if no node was selected.
            isUseKeySelectNode = true;

            currentNode.Control_Move(v, this);

            isUseKeySelectNode = false;
        }
    }
    void Control(ControlKey ck, int state)
    {
        if (!CanControl)
            return;

        if (CloseKeyControl)
            return;

        if (currentNode == null)
            return;

        // Only Interaction with state 0 confirms; other keys and states are ignored.
        if (ck == ControlKey.Interaction && state == 0)
        {
            currentNode.Confirm();

            if (E_OnUseKeyConfirmNode != null)
            {
                E_OnUseKeyConfirmNode(currentNode);
            }
        }
    }
    /// <summary>
    /// Ignores null; ic allows a node in an inactive hierarchy. The old node gets its axis cleared,
    /// its default sprite, a tween back to scale 1 and white tint. The new node gets its selected
    /// sprite, a 1.1 scale or a looping pulse, and grey tint. Reselecting the current node reruns
    /// only the new-node styling.
    /// </summary>
    public void SetCurrentNode(UI_Node n, bool ic = false)
    {
        if (n == null || (!n.gameObject.activeInHierarchy && !ic))
        {
            return;
        }

        if (currentNode != null)
        {
            currentNode.axis = Vector2.zero;
        }

        if (currentNode && currentNode != n)
        {
            if (currentNode.image && currentNode.defSprite != null && currentNode.selectedSprite != null)
            {
                currentNode.image.sprite = currentNode.defSprite;

                Button b = currentNode.GetComponent<Button>();
                if (b)
                {
                    // Sizes the rect from the button's disabled sprite times sizeScale, so a
                    // 100x50 sprite with sizeScale (2, 2) gives 200x100.
                    currentNode.rt.sizeDelta = b.spriteState.disabledSprite.rect.size;
                    currentNode.rt.sizeDelta = new Vector2(currentNode.rt.sizeDelta.x * currentNode.sizeScale.x, currentNode.rt.sizeDelta.y * currentNode.sizeScale.y);
                }
            }

            if (useNodeScale && currentNode.useNodeScale)
            {

                // Tweens back to scale 1 over 0.2 s in unscaled time; in loop mode the looping
                // pulse is stopped and cleared first.
                XTween xt = XTween.Create(currentNode.gameObject);
                xt.isUnscaled = true;
                if (useNodeScaleLoop)
                {
                    xt.isLoop = false;
                    xt.ClearAnimationCurve();
                }
                xt.AddAnimationCurve("Scale", 0.2f, new XTween.TV[] {
                    new XTween.TV(0, currentNode.transform.localScale.x),
                    new XTween.TV(1, 1)
                });
            }

            if (useNodeColor)
            {
                currentNode.SetColor(Color.white);
            }

        }

        currentNode = n;
        if (currentNode)
        {
            UpdateEventSystem();

            if (currentNode.image && currentNode.defSprite != null && currentNode.selectedSprite != null)
            {
                currentNode.image.sprite = currentNode.selectedSprite;

                Button b = currentNode.GetComponent<Button>();
                if (b)
                {
                    currentNode.rt.sizeDelta = b.spriteState.highlightedSprite.rect.size;
                    currentNode.rt.sizeDelta = new Vector2(currentNode.rt.sizeDelta.x * currentNode.sizeScale.x, currentNode.rt.sizeDelta.y * currentNode.sizeScale.y);
                }
            }

            if (useNodeScale && currentNode.useNodeScale)
            {
                XTween xt = XTween.Create(currentNode.gameObject);
                xt.isUnscaled = true;
                if (!useNodeScaleLoop)
                {
                    xt.AddAnimationCurve("Scale", 0.2f, new XTween.TV[] {
                        new XTween.TV(0, currentNode.transform.localScale.x),
                        new XTween.TV(1, 1.1f)
                    });
                }
                else
                {
                    // Pulses from the current scale to 1.1 at halfway and back over 1 s,
                    // repeating.
                    xt.AddAnimationCurve("Scale", 1, new XTween.TV[] {
                        new XTween.TV(0, currentNode.transform.localScale.x),
                        new XTween.TV(0.5f, 1.1f),
                        new XTween.TV(1, currentNode.transform.localScale.x)
                    });
                    xt.isLoop = true;
                }
            }

            if (useNodeColor)
            {
                currentNode.SetColor(new Color(0.8f, 0.8f, 0.8f));
            }
        }

        // The event fires only when the selection came from Control_NodeMove.
        if (isUseKeySelectNode)
        {
            isUseKeySelectNode = false;

            if (E_OnUseKeySelectNode != null)
            {
                E_OnUseKeySelectNode(n);
            }
        }
    }
}
