/*
 * VirtualKeyInfo is a lazily loaded settings object shared by the whole program and stored in
 * InternalData under a fixed key. Save writes it and raises E_OnSave. UI_VirtualKeyManager
 * collects the UI_VirtualKey components under it and applies the global settings (joystick or move
 * keys, group scales, alphas) in Awake and after every save. One frame after Start it binds each
 * key to the vkis entry at the same list index and keeps a copy of the settings for Cancel. In
 * layout mode, double-clicking a key opens an attribute editor, and the Save, Cancel and Reset
 * buttons all end in Close, which saves and destroys the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VirtualKeyInfo {
    [Info(Name = "使用虚拟摇杆")]
    public bool useVR;

    [Info(Name = "控制按键大小比例")]
    public float controlVKSizeRatio = 1;
    [Info(Name = "移动按键大小比例")]
    public float moveVKSizeRatio = 1;
    [Info(Name = "移动摇杆大小比例")]
    public float moveVRSizeRatio = 1;

    [Info(Name = "默认按键透明度")]
    public float defVKAlpha = 0.5f;
    [Info(Name = "按下按键透明度")]
    public float clickVKAlpha = 1f;

    public VirtualKeyInfo_Single[] vkis;

    const string VKI = "[VirtualKeyInfo]";
    /// <summary>
    /// This static cache is loaded once by Get. Set replaces it without writing anything to
    /// storage.
    /// </summary>
    static VirtualKeyInfo vki;

    public static Data.D_Void E_OnSave;

    public static void Set(VirtualKeyInfo vki) {
        VirtualKeyInfo.vki = vki;
    }

    public static VirtualKeyInfo Get() {
        if (vki != null) {
            return vki;
        }

        if (!InternalData.IsExists(VKI)) {
            vki = new VirtualKeyInfo();
        }
        else {
            vki = InternalData.Load<VirtualKeyInfo>(VKI);
        }
        return vki;
    }

    /// <summary>
    /// The write only happens once settings have been loaded or set, but E_OnSave is always raised
    /// so every listening manager reapplies the settings.
    /// </summary>
    public static void Save() {
        if (vki != null) {
            InternalData.Save(VKI, vki);
        }

        if (E_OnSave != null) {
            E_OnSave();
        }
    }
}

public class UI_VirtualKeyManager : MonoBehaviour {
    public GameObject moveVRNode;
    public GameObject moveVKNode;
    public GameObject keyVKNode;

    public Button saveButton;
    public Button cancelButton;
    public Button reButton;
    public Button globalSetButton;

    public GameObject setPanel;

    /// <summary>
    /// Only one manager is kept. Awake closes the previous one, which saves settings and destroys
    /// it.
    /// </summary>
    static UI_VirtualKeyManager instance;
    public static UI_VirtualKeyManager Instance {
        get { return instance; }
    }

    public List<UI_VirtualKey> vkList = new List<UI_VirtualKey>();

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public event Data.D_Void E_OnClose;

    public static UI_VirtualKeyManager Create(bool useSet = true) {
        var obj = OBJ.CreateUI("UI/Game/UI_VirtualKeyManager").GetComponent<UI_VirtualKeyManager>();
        // useSet is stored before Start, and SetVirtualKey later passes it on to every key.
        obj.useSet = useSet;
        if (useSet) {
            obj.setPanel.gameObject.SetActive(true);
        }
        return obj;
    }

    void Awake() {
        if (instance) {
            instance.Close();
        }
        instance = this;

        VirtualKeyInfo.E_OnSave += SetVirtualKeyInfo;

        // Keys found again under moveVKNode or keyVKNode are skipped by the Contains check. The
        // resulting order is the index each key uses in vkis, so reordering the hierarchy changes
        // which saved entry a key receives.
        var vks = GetComponentsInChildren<UI_VirtualKey>();
        for (int i = 0; i < vks.Length; i++) {
            if (!vkList.Contains(vks[i])) {
                vkList.Add(vks[i]);
            }
        }
        vks = moveVKNode.GetComponentsInChildren<UI_VirtualKey>();
        for (int i = 0; i < vks.Length; i++) {
            if (!vkList.Contains(vks[i])) {
                vkList.Add(vks[i]);
            }
        }
        vks = keyVKNode.GetComponentsInChildren<UI_VirtualKey>();
        for (int i = 0; i < vks.Length; i++) {
            if (!vkList.Contains(vks[i])) {
                vkList.Add(vks[i]);
            }
        }
        
        for (int i = 0; i < vkList.Count; i++) {
            vkList[i].E_OnDoubleClick += OnOpenOAE;
        }

        SetVirtualKeyInfo();

        saveButton.onClick.AddListener(OnSave);
        cancelButton.onClick.AddListener(OnCancel);
        reButton.onClick.AddListener(OnRe);
        globalSetButton.onClick.AddListener(OnClickGlobalSet);
    }

    /// <summary>
    /// The fresh defaults are saved by Close, which discards all stored key layouts.
    /// </summary>
    private void OnRe() {
        VirtualKeyInfo.Set(new VirtualKeyInfo());
        Close();
    }

    /// <summary>
    /// Each key's current world position is written into its entry before Close saves the settings.
    /// </summary>
    private void OnSave() {
        for (int i = 0; i < vkList.Count; i++) {
            vkList[i].SaveVKI();
        }
        Close();
    }

    private void OnCancel() {
        // This restores the copy taken in SetVirtualKey, so drag edits made in this session are
        // dropped when Close saves.
        VirtualKeyInfo.Set(lastVKI);
        Close();
    }

    /// <summary>
    /// E_OnClose runs before the save, and the save raises E_OnSave, so SetVirtualKeyInfo reapplies
    /// the settings before this object is destroyed.
    /// </summary>
    void Close() {
        if (E_OnClose != null) {
            E_OnClose();
        }

        VirtualKeyInfo.Save();

        Destroy(gameObject);
    }

    UI_ObjectAttributesEditor oae;

    UI_VirtualKey currentSetVK;
    VirtualKeyInfo_Single currentSetVKI;
    /// <summary>
    /// The key's entry is backed up into a reused object so that closing without saving can restore
    /// it. An editor that is already open is cleared and reused.
    /// </summary>
    void OnOpenOAE(UI_VirtualKey vk) {
        currentSetVK = vk;
        if (currentSetVKI == null) {
            currentSetVKI = new VirtualKeyInfo_Single();
        }
        currentSetVKI.Copy(currentSetVK.vki);

        if (oae == null) {
            oae = UI_ObjectAttributesEditor.Create(transform);
            oae.E_OnSave += OnSaveOAE;
            oae.E_OnClose += OnCloseOAE;
        }
        else {
            oae.Clear();
        }

        oae.Add(vk.vki);
        oae.SetInit(vk.defVKI);
    }

    bool isSaveVK;
    void OnSaveOAE() {
        isSaveVK = true;
    }

    /// <summary>
    /// If the editor closes without a save, the backup is copied back. Set then applies the entry
    /// either way, and the flag is cleared for the next edit.
    /// </summary>
    void OnCloseOAE() {
        oae = null;
        if (currentSetVK != null) {
            if (!isSaveVK) {
                currentSetVK.ReVKI(currentSetVKI);
            }
            currentSetVK.Set();
        }

        isSaveVK = false;
    }

    /// <summary>
    /// The editor works directly on the live VirtualKeyInfo, and OnGlobalSetEnd saves it on close,
    /// which also reapplies it through E_OnSave.
    /// </summary>
    public void OnClickGlobalSet() {
        if (oae == null) {
            oae = UI_ObjectAttributesEditor.Create(transform);
        }
        oae.Add(VirtualKeyInfo.Get());

        oae.E_OnClose += OnGlobalSetEnd;
    }

    /// <summary>
    /// Global alphas go into each key's runtime fields. A positive per-key S_ value still overrides
    /// them in UpdateAlpha.
    /// </summary>
    void UpdateVKAlpha() {
        var vki = VirtualKeyInfo.Get();
        for (int i = 0; i < vkList.Count; i++) {
            if (vkList[i].vki == null) {
                continue;
            }
            vkList[i].vki.SetDefAlpha(vki.defVKAlpha);
            vkList[i].vki.SetClickAlpha(vki.clickVKAlpha);
            vkList[i].UpdateAlpha();
        }
    }

    void OnGlobalSetEnd() {
        VirtualKeyInfo.Save();
    }

    Vector3 initPos;
    bool useSet;
    VirtualKeyInfo lastVKI;
    void Start() {
        initPos = transform.position;
        // Binding the keys to their settings runs one frame later through Timer.Create_DelayFrame.
        Timer.Create_DelayFrame(Start_);
    }

    void Start_() {
        SetVirtualKey();
    }

    void OnDestroy() {
        instance = null;
        VirtualKeyInfo.E_OnSave -= SetVirtualKeyInfo;
    }

    void SetVirtualKeyInfo() {
        var vki = VirtualKeyInfo.Get();
        if (vki.useVR) {
            moveVRNode.gameObject.SetActive(true);
            moveVKNode.gameObject.SetActive(false);
        }
        else {
            moveVRNode.gameObject.SetActive(false);
            moveVKNode.gameObject.SetActive(true);
        }

        keyVKNode.transform.localScale = Vector3.one * vki.controlVKSizeRatio;
        moveVKNode.transform.localScale = Vector3.one * vki.moveVKSizeRatio;
        moveVRNode.transform.localScale = Vector3.one * vki.moveVRSizeRatio;

        UpdateVKAlpha();
    }

    void SetVirtualKey() {
        var vki = VirtualKeyInfo.Get();
        // OnCancel restores the object returned by Tool.CopyOjbect.
        lastVKI = (VirtualKeyInfo)Tool.CopyOjbect(vki);

        // A stored array that is shorter than the key list is replaced, so every entry is rebuilt
        // from defaults. Example: 10 stored entries with 12 keys gives 12 fresh entries. A longer
        // array is kept, and its extra entries go unused.
        if (vki.vkis == null || vki.vkis.Length < vkList.Count) {
            vki.vkis = new VirtualKeyInfo_Single[vkList.Count];
        }

        for (int i = 0; i < vkList.Count; i++) {
            // Each key's default is built from its current position with size 1 and its own
            // initial alphas. It becomes defVKI, and it fills only the saved entries that are
            // missing.
            var vki_ = new VirtualKeyInfo_Single();
            vki_.pos = VectorData.Create(vkList[i].rt.position);
            vki_.size = 1;
            vki_.S_ClickAlpha = vkList[i].initClickAlpha;
            vki_.S_DefAlpha = vkList[i].initDefAlpha;
            vkList[i].SetDefVKI(vki_);

            if (vki.vkis[i] == null) {
                vki.vkis[i] = (VirtualKeyInfo_Single)Tool.CopyOjbect(vki_);
            }

            vki.vkis[i].SetDefAlpha(vki.defVKAlpha);
            vki.vkis[i].SetClickAlpha(vki.clickVKAlpha);

            vkList[i].SetVKI(vki.vkis[i]);
            vkList[i].Set();
            vkList[i].UseSet = useSet;
        }
    }

    public void SetAlpha(float value) {
        for (int i = 0; i < vkList.Count; i++) {
            vkList[i].SetAlpha(value);
        }
    }
}
