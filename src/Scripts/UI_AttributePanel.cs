/*
 * Window that hosts a stack of attribute sub-panels and shows only the most recently opened one.
 * OpenPanel and ClosePanel accept only panels listed in panelArray and do nothing while lockPanel
 * is set. Opening hides the other open panels and pushes the new one; closing pops it and reveals
 * the one below, hiding the whole window when the stack empties. While this window is UIManager's
 * current UI, keyboard shortcuts drive the place-unit attribute panel, and the window is
 * registered with UIManager only while enabled.
 */
using UnityEngine;

/// <summary>
/// 属性编辑窗口
/// </summary>
public class UI_AttributePanel : MonoBehaviour {

    /// <summary>
    /// 路径属性编辑面板
    /// </summary>
    [SerializeField]
    public UI_PathAttributePanel pap;

    /// <summary>
    /// 放置单位属性窗口
    /// </summary>
    [SerializeField]
    public UI_PlaceUnitAttributePanel puap;

    /// <summary>
    /// 放置单位精灵属性窗口
    /// </summary>
    [SerializeField]
    public UI_PlaceUnitSpriteAttributePanel pusap;

    /// <summary>
    /// 窗口数组
    /// </summary>
    [SerializeField]
    public GameObject[] panelArray;
    /// <summary>
    /// 锁定面板
    /// </summary>
    [SerializeField]
    public bool lockPanel = false;

    /// <summary>
    /// 当前打开面板
    /// </summary>
    System.Collections.Generic.List<GameObject> currentPanelList = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// Fixed window sizes applied when these two panels open; each also becomes the window's
    /// minimum size.
    /// </summary>
    Vector2 pusapWindowSize = new Vector2(180, 250);
    Vector2 puapWindowSize = new Vector2(250, 300);

    /// <summary>
    /// 当前面板（最上层面板）
    /// </summary>
    GameObject CurrentPanel
    {
        get
        {
            // An empty stack gives null.
            if(currentPanelList.Count <= 0)
            {
                return null;
            }
            return currentPanelList[currentPanelList.Count - 1];
        }
    }

    void Awake()
    {
        //不要把事件传递到父级中
        puap.oae.useUIManager = false;
    }

    void OnEnable()
    {
        UIManager.AddUI(gameObject);
    }

    void OnDisable()
    {
        UIManager.RemoveUI(gameObject);
    }

    void Update()
    {
        // Shortcuts act only while this window is the current UI and only when the matching button
        // is interactable; C rotates by -1, V by +1, and the else-if chain handles one key per
        // frame.
        if (UIManager.CurrentUI == gameObject)
        {
            if (XInput.IsPressKey(KeyCode.C) && puap.pua.rotateButton.interactable)
            {
                puap.ASRotate(-1);
            }
            else if (XInput.IsPressKey(KeyCode.V) && puap.pua.rotateButton2.interactable)
            {
                puap.ASRotate(1);
            }
            else if (XInput.IsPressKey(KeyCode.B) && puap.pua.flipXButton.interactable)
            {
                puap.pua.FlipPlaceUnitX();
            }
            else if (XInput.IsPressKey(KeyCode.N) && puap.pua.flipYButton.interactable)
            {
                puap.pua.FlipPlaceUnitY();
            }
            else if (XInput.IsPressKey(KeyCode.M) && puap.pua.moveButton.interactable)
            {
                puap.pua.MovePlaceUnitStart();
            }
            else if (XInput.IsPressKey(KeyCode.Delete) && puap.pua.deleteButton.interactable)
            {
                // Delete goes through the button's click event, so the button's own listeners run.
                puap.pua.deleteButton.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// 打开面板
    /// </summary>
    /// <param name="panel"></param>
    public void OpenPanel(GameObject panel)
    {
        if (lockPanel)
            return;
        // A panel already on the stack is not pushed twice.
        if (currentPanelList.Contains(panel))
            return;
        for (int i = 0; i < panelArray.Length; i++)
        {
            if (panelArray[i] == panel)
            {
                // Opening any listed panel also activates the window itself.
                Open();

                for (int j = 0; j < currentPanelList.Count; j++)
                {
                    currentPanelList[j].gameObject.SetActive(false);
                }

                currentPanelList.Add(panel);
                panel.gameObject.SetActive(true);
                break;
            }
        }

        // Panels other than these two keep whatever size the window currently has.
        if (panel == pusap.gameObject)
        {
            GetComponent<RectTransform>().sizeDelta = pusapWindowSize;
            GetComponent<UI_Windows>().SetWindowsMinSize(pusapWindowSize);
        }
        else if (panel == puap.gameObject)
        {
            GetComponent<RectTransform>().sizeDelta = puapWindowSize;
            GetComponent<UI_Windows>().SetWindowsMinSize(puapWindowSize);
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    /// <param name="panel"></param>
    public void ClosePanel(GameObject panel)
    {
        if (lockPanel)
            return;
        if (!currentPanelList.Contains(panel))
            return;
        for (int i = 0; i < panelArray.Length; i++)
        {
            if (panelArray[i] == panel)
            {
                panel.gameObject.SetActive(false);
                currentPanelList.Remove(panel);
                // Closing the last panel hides the whole window; otherwise the new top of the
                // stack is shown again.
                if (currentPanelList.Count <= 0)
                {
                    //当所有界面都被关闭时
                    Close();
                }
                else
                {                   
                    currentPanelList[currentPanelList.Count - 1].gameObject.SetActive(true);
                }
                break;
            }
        }

    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
    }

}
