/*
 * Implements on-screen keys that report pointer enter and exit to XInput as a state on a shared
 * VirtualKey object and fade according to that state. VirtualKeyInfo_Single holds a key's saved
 * position, scale and alphas. With UseSet off, the key registers with XInput and only reacts to
 * pointer enter and exit. With UseSet on, a held pointer drags the key in Update, the position is
 * written into vki.pos, and a second press within 0.3 seconds raises E_OnDoubleClick so an editor
 * can open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualKey {
    public KeyCode kc;
    //0:进入 1：选中 2：离开 -1：未启动
    public int state = -1;
    public KeyCode GetKeyCode() { return kc; }
    public int GetState() { return state; }
}

public class VirtualKeyInfo_Single {
    [Info(Name = "大小")]
    public float size;
    [Info(Name = "坐标")]
    public VectorData pos;
    [Info(Name = "默认按键透明度")]
    public float S_DefAlpha = -1f;
    [Info(Name = "按下按键透明度")]
    public float S_ClickAlpha = -1f;
    /// <summary>
    /// These runtime alphas are excluded from JSON and are filled from the global settings.
    /// UpdateAlpha uses them only when the serialized S_ value is not positive.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public float defAlpha = -1f;
    [Newtonsoft.Json.JsonIgnore]
    public float clickAlpha = -1f;
    public VirtualKeyInfo_Single() { }

    public void SetDefAlpha(float alpha) {
        this.defAlpha = alpha;
    }

    public void SetClickAlpha(float alpha) {
        this.clickAlpha = alpha;
    }

    /// <summary>
    /// The S_ alphas are not copied. The position is rebuilt through VectorData.Create from the
    /// source's Vector3 instead of sharing its reference. A null source leaves this object
    /// unchanged.
    /// </summary>
    public void Copy(VirtualKeyInfo_Single vki) {
        if (vki != null) {
            pos = vki.pos == null ? null : VectorData.Create(vki.pos.ToVector3());
            size = vki.size;
            defAlpha = vki.defAlpha;
            clickAlpha = vki.clickAlpha;
        }
    }
}

public class UI_VirtualKey : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    public KeyCode kc;
    public UI_VirtualKey assExitVK;

    Text text;
    Image image;

    public RectTransform rt;
    VirtualKey vk = new VirtualKey();
    Canvas canvas;

    /// <summary>
    /// defVKI is the layout to reset to. vki is the live entry that Set applies and that dragging
    /// and SaveVKI write into.
    /// </summary>
    public VirtualKeyInfo_Single defVKI;
    public VirtualKeyInfo_Single vki;
    Vector2 defSize;

    Vector2 initSize;
    Vector2 initPos;

    bool useSet = false;

    public float initDefAlpha = -1f;
    public float initClickAlpha = -1f;

    public float defAlpha = -1f;
    public float clickAlpha = -1f;

    float doubleClickTime_;
    float doubleClickTime = 0.3f;

    public delegate void D_OnDoubleClick(UI_VirtualKey vk);
    public event D_OnDoubleClick E_OnDoubleClick;

    private int state {
        get { return vk.state; }
        set { vk.state = value; }
    }

    /// <summary>
    /// defSize is captured from the current localScale, so this must run before Set. Example: a
    /// scale of 1 with vki.size 1.5 makes Set scale x and y to 1.5.
    /// </summary>
    public void SetDefVKI(VirtualKeyInfo_Single vki) {
        this.defVKI = vki;
        defSize = rt.localScale;
    }

    public void SetVKI(VirtualKeyInfo_Single vki) {
        this.vki = vki;
    }

    /// <summary>
    /// Resetting copies into the existing vki in place, so any other holder of that same object
    /// sees the restored values.
    /// </summary>
    public void ReVKI(VirtualKeyInfo_Single defVKI = null) {
        if (defVKI == null) {
            defVKI = this.defVKI;
        }
        if (vki != null && defVKI != null) {
            vki.Copy(defVKI);
            UpdateAlpha();
        }
    }

    public void SaveVKI() {
        if (vki.pos == null) {
            vki.pos = VectorData.Create(rt.position);
        }
        else {
            vki.pos.Set(rt.position);
        }
        UpdateAlpha();
    }

    public void Set() {
        if (vki == null) {
            return;
        }
        if (vki.pos != null) {
            rt.position = vki.pos.ToVector3();
        }
        rt.localScale = defSize * vki.size;

        UpdateAlpha();
    }

    void Awake() {
        text = GetComponentInChildren<Text>();
        image = GetComponent<Image>();

        // kc is copied into vk only here, so later changes to kc do not reach XInput.
        vk.kc = kc;

        initSize = (transform as RectTransform).sizeDelta;
        initPos = (transform as RectTransform).anchoredPosition;

        rt = GetComponent<RectTransform>();
        canvas = rt.root.GetComponent<Canvas>();
    }
    void Start() {
        // Only keys that are not in layout mode register with XInput, and OnDestroy removes them
        // under the same condition.
        if (!useSet) {
            XInput.AddVirtualKey(vk);
        }
        UpdateAlpha();
    }

    void SetVKIndex(int index) {
        XInput.SetVirtualKeyIndex(vk, index);
    }
    void OnDestroy() {
        if (!useSet) {
            XInput.RemoveVirtualKey(vk);
        }
    }

    /// <summary>
    /// Example: an initSize of (100,100) and a ratio of 1.5 give (150,150), and anchoredPosition
    /// moves by (25,25).
    /// </summary>
    public void SetSize(float ratio) {
        (transform as RectTransform).sizeDelta = initSize * ratio;
        (transform as RectTransform).anchoredPosition = initPos + ((transform as RectTransform).sizeDelta - initSize) * 0.5f;
    }

    public void SetAlpha(float value) {
        Color c = GetImageColor();
        c.a = value;
        SetImageColor(c);

        c = GetTextColor();
        c.a = value;
        SetTextColor(c);
    }

    /// <summary>
    /// A positive per-key S_ value wins over the runtime value, so an S_ value of 0 counts as
    /// unset. A negative final value falls back to 1 while pressed and 0.5 when idle.
    /// </summary>
    public void UpdateAlpha() {
        if (vki != null) {
            if (vki.S_ClickAlpha > 0) {
                clickAlpha = vki.S_ClickAlpha;
            }
            else {
                clickAlpha = vki.clickAlpha;
            }

            if (vki.S_DefAlpha > 0f) {
                defAlpha = vki.S_DefAlpha;
            }
            else {
                defAlpha = vki.defAlpha;
            }
        }

        // States 0 and 1 use the pressed alpha, and every other state, including -1 before any
        // enter, uses the idle alpha.
        if (state == 0 || state == 1) {
            if (clickAlpha < 0) {
                SetAlpha(1f);
            }
            else {
                SetAlpha(clickAlpha);
            }
        }
        else if (defAlpha < 0) {
            SetAlpha(0.5f);
        }
        else {
            SetAlpha(defAlpha);
        }
    }

    public void SetImageColor(Color c) {
        if (image) {
            image.color = c;
        }
    }

    public Color GetImageColor() {
        if (image) {
            return image.color;
        }
        return Color.white;
    }

    public Color GetTextColor() {
        if (text) {
            return text.color;
        }
        return Color.white;
    }

    public void SetTextColor(Color c) {
        if (text) {
            text.color = c;
        }
    }

    public KeyCode GetKeyCode() { return kc; }
    public int GetState() { return state; }

    public bool UseSet {
        get { return useSet; }
        set {
            useSet = value;
        }
    }

    /// <summary>
    /// In layout mode the press is stored for dragging in Update. If the countdown from the
    /// previous press is still running, the press counts as a double click.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (!useSet) {
            return;
        }

        ed = eventData;

        if (doubleClickTime_ > 0) {
            if (E_OnDoubleClick != null) {
                E_OnDoubleClick(this);
            }
        }

        doubleClickTime_ = doubleClickTime;
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (!useSet) {
            return;
        }
        // Only the release of the same event data ends the drag. lastPos is reset to zero, which
        // Update treats as having no previous position.
        if (ed == eventData) {
            ed = null;
            lastPos = Vector3.zero;
        }
    }

    public void Enter() {
        if (state != 0) {
            state = 0;
            UpdateAlpha();
        }
    }
    public void Exit() {
        if (state == 0 || state == 1) {
            // Leaving resets the key's index in XInput to 0 before marking state 2.
            SetVKIndex(0);
            state = 2;
            UpdateAlpha();
        }
    }
    
    PointerEventData ed;
    Vector3 lastPos;
    Vector3 pos;
    void Update() {
        if (doubleClickTime_ > 0) {
            doubleClickTime_ -= Time.unscaledDeltaTime;
        }
        if (ed != null) {
            // The return value is ignored, so a failed conversion keeps the previous value of pos.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, ed.position, canvas.worldCamera, out pos)) {

            }

            // Zero is used as the value for no previous position. A pointer whose world position
            // is exactly the origin therefore restarts the delta.
            if (lastPos == Vector3.zero) {
                lastPos = pos;
            }

            // The key moves by the pointer's movement, not to the pointer, so the grab offset is
            // kept. vki must be non-null here because its position is rewritten every frame.
            rt.position += (pos - lastPos);

            if (vki.pos == null) {
                vki.pos = VectorData.Create(rt.position);
            }
            else {
                vki.pos.Set(rt.position);
            }

            lastPos = pos;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        Enter();
    }

    public void OnPointerExit(PointerEventData eventData) {
        Exit();
    }
}
