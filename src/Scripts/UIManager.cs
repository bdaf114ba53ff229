/*
 * Keeps a persistent singleton, created on first use, that tracks open UI objects as a stack. The
 * entry added most recently is current. In LateUpdate the confirm key runs its confirmFunction and
 * the return key its closeFunction. RemoveUI drops an entry and, if it was current, falls back to
 * the last one still listed. After OnDisable, AddUI and RemoveUI do nothing, and GetInstance
 * returns null instead of creating a new manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    static UIManager instance = null;
    private static bool isDestroy = false;

    private void OnDisable() {
        // The flag is static and is never cleared, so it stays set for the rest of the run.
        isDestroy = true;
    }

    public static UIManager GetInstance() {
        if (instance == null) {
            if (isDestroy) {
                return null;
            }
            instance = new GameObject("UIManager").AddComponent<UIManager>();

            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    public class UIInfo {
        public GameObject obj;
        public Data.D_Void confirmFunction;
        public Data.D_Void closeFunction;
    }
    public static int GetUICount() {
        return GetInstance().UIList.Count;
    }

    public static GameObject CurrentUI {
        get {
            if (GetInstance().currentUI != null) {
                return GetInstance().currentUI.obj;
            }
            return null;
        }
    }

    public List<UIInfo> UIList = new List<UIInfo>();
    UIInfo currentUI = null;

    private void LateUpdate() {
        if (currentUI != null) {
            // Confirm is checked first, so if both keys register in the same frame only
            // confirmFunction runs.
            if (XInput.IsPressConfirmKey()) {
                if (currentUI.confirmFunction != null) {
                    currentUI.confirmFunction();
                }
            }
            else if (XInput.IsPressReturnKey()) {
                if (currentUI.closeFunction != null) {
                    currentUI.closeFunction();
                }
            }
        }
    }

    public static void AddUI(GameObject obj, Data.D_Void confirmFunction, Data.D_Void closeFunction) {
        if (isDestroy) {
            return;
        }

        UIInfo ui = new UIInfo();
        ui.obj = obj;
        ui.confirmFunction = confirmFunction;
        ui.closeFunction = closeFunction;

        GetInstance().UIList.Add(ui);
        // The new UI becomes current even if it was already listed, so an object can appear twice.
        GetInstance().currentUI = ui;
    }

    public static void AddUI(GameObject UI) {
        AddUI(UI, null, null);
    }

    public static void RemoveUI(GameObject UI) {
        if (isDestroy) {
            return;
        }
        // Only the first matching entry is removed. Example: with [A,B,C] and C current, removing
        // C makes B current, while removing A leaves C current.
        for (int i = 0; i < GetInstance().UIList.Count; i++) {
            if (GetInstance().UIList[i].obj == UI) {
                GetInstance().UIList.RemoveAt(i);
                if (GetInstance().currentUI != null && UI == GetInstance().currentUI.obj) {
                    if (GetInstance().UIList.Count > 0) {
                        GetInstance().currentUI = GetInstance().UIList[GetInstance().UIList.Count - 1];
                    }
                    else {
                        GetInstance().currentUI = null;
                    }
                }
                return;
            }
        }
    }
}
