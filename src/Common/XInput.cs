/*
 * Combines Unity's keyboard queries with registered virtual keys, so either source can satisfy a
 * key state check. UpdateVirtualKey runs at most once per frame, on the first query of that frame,
 * and moves one-frame states forward. A down becomes held, and an up becomes -1. A global flag
 * blocks only the IsPressKey_Control path while UI has focus. The convenience checks are ORs of
 * several key codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 输入管理：键盘按键（按 KeyCode 或按键名）、常用功能键、手机虚拟按键，
/// 以及 UI 获得焦点时关闭控制输入
/// 按键状态：0 按下 1 按住 2 抬起
/// </summary>
public static class XInput
{
    /// <summary>
    /// 虚拟按键的记录：上次看到的状态与其开始的帧
    /// </summary>
    class VirtualKeyRecord
    {
        /// <summary>
        /// The state seen last and the frame it was first seen. Together they let a transient state
        /// last exactly one frame.
        /// </summary>
        public int lastState = -1;
        public int frame;
    }

    private static List<VirtualKey> vkList = new List<VirtualKey>();
    private static Dictionary<VirtualKey, VirtualKeyRecord> vkDic = new Dictionary<VirtualKey, VirtualKeyRecord>();
    private static int lastUpdateFrame = -1;
    private static bool isCloseControlInput = false;

    #region 虚拟按键
    public static void AddVirtualKey(VirtualKey vk)
    {
        // Adding the same key twice is ignored, so its record is not reset.
        if (vkList.Contains(vk))
            return;
        vkList.Add(vk);
        vkDic[vk] = new VirtualKeyRecord() { lastState = vk.state, frame = Time.frameCount };
    }

    public static void RemoveVirtualKey(VirtualKey vk)
    {
        vkList.Remove(vk);
        vkDic.Remove(vk);
    }

    /// <summary>
    /// 设置虚拟按键当前状态已持续的帧数（0 为从本帧开始）
    /// </summary>
    public static void SetVirtualKeyIndex(VirtualKey vk, int index)
    {
        VirtualKeyRecord r;
        if (vkDic.TryGetValue(vk, out r))
        {
            // An index of 1 marks the state as begun last frame, so the next update can advance it
            // during this frame.
            r.frame = Time.frameCount - index;
        }
    }

    /// <summary>
    /// 每帧推进虚拟按键状态：按下一帧后变为按住，抬起一帧后变为未启动
    /// </summary>
    static void UpdateVirtualKey()
    {
        // Several queries in one frame must not advance a key twice.
        if (lastUpdateFrame == Time.frameCount)
            return;
        lastUpdateFrame = Time.frameCount;

        for (int i = 0; i < vkList.Count; i++)
        {
            VirtualKey vk = vkList[i];
            VirtualKeyRecord r = vkDic[vk];
            // A new state restarts the count. A key set to 0 in frame 10 stays 0 through frame 10
            // and becomes 1 on the first query in frame 11.
            if (vk.state != r.lastState)
            {
                r.lastState = vk.state;
                r.frame = Time.frameCount;
            }
            else if (Time.frameCount > r.frame && (vk.state == 0 || vk.state == 2))
            {
                vk.state = vk.state == 0 ? 1 : -1;
                r.lastState = vk.state;
                r.frame = Time.frameCount;
            }
        }
    }

    static bool IsPressVirtualKey(KeyCode kc, int state)
    {
        UpdateVirtualKey();
        for (int i = 0; i < vkList.Count; i++)
        {
            if (vkList[i].kc == kc && vkList[i].state == state)
                return true;
        }
        return false;
    }
    #endregion

    #region 控制输入
    /// <summary>
    /// 关闭控制输入（UI 获得焦点时）
    /// </summary>
    public static void CloseControlInput()
    {
        isCloseControlInput = true;
    }

    /// <summary>
    /// 打开控制输入
    /// </summary>
    public static void OpenControlInput()
    {
        isCloseControlInput = false;
    }

    /// <summary>
    /// 控制输入（角色控制用），控制输入关闭时无效
    /// </summary>
    public static bool IsPressKey_Control(KeyCode kc, int state = 0)
    {
        // IsPressKey itself ignores this flag, so non-control checks still see input while UI has
        // focus.
        if (isCloseControlInput)
            return false;
        return IsPressKey(kc, state);
    }
    #endregion

    #region 按键
    /// <summary>
    /// 按键是否处于该状态 0按下 1按住 2抬起
    /// </summary>
    public static bool IsPressKey(KeyCode kc, int state = 0)
    {
        if (kc == KeyCode.None)
            return false;
        bool be = false;
        switch (state)
        {
            case 0: be = Input.GetKeyDown(kc); break;
            case 1: be = Input.GetKey(kc); break;
            case 2: be = Input.GetKeyUp(kc); break;
        }
        // Any state other than 0 to 2 skips the Unity query and can only match a virtual key in
        // that state.
        return be || IsPressVirtualKey(kc, state);
    }

    /// <summary>
    /// 按按键名判断（如 "F2"）
    /// </summary>
    public static bool IsPressKey(string keyName, int state = 0)
    {
        KeyCode kc;
        if (Enum.TryParse(keyName, out kc))
        {
            return IsPressKey(kc, state);
        }
        return false;
    }

    /// <summary>确认键</summary>
    public static bool IsPressConfirmKey(int state = 0)
    {
        return IsPressKey(KeyCode.Return, state) || IsPressKey(KeyCode.KeypadEnter, state) || IsPressKey(KeyCode.Joystick1Button0, state);
    }

    /// <summary>返回键</summary>
    public static bool IsPressReturnKey(int state = 0)
    {
        return IsPressKey(KeyCode.Escape, state) || IsPressKey(KeyCode.Joystick1Button1, state);
    }

    /// <summary>Esc键</summary>
    public static bool IsPressEscKey(int state = 0)
    {
        return IsPressKey(KeyCode.Escape, state);
    }

    /// <summary>Alt键（默认按住）</summary>
    public static bool IsPressAltlKey(int state = 1)
    {
        return IsPressKey(KeyCode.LeftAlt, state) || IsPressKey(KeyCode.RightAlt, state);
    }

    /// <summary>Ctrl键（默认按住）</summary>
    public static bool IsPressControlKey(int state = 1)
    {
        return IsPressKey(KeyCode.LeftControl, state) || IsPressKey(KeyCode.RightControl, state);
    }

    /// <summary>
    /// 交互键：指定的键，或任一按键组的交互键位
    /// </summary>
    public static bool IsPressInteractiveKey(XInputKey key, int state = 0)
    {
        // The enum value is cast straight to KeyCode, so its numbers must match KeyCode values.
        if (IsPressKey((KeyCode)key, state))
            return true;
        List<Key> list = KeyManager.GetInstance().list;
        int index = (int)ControlKey.Interaction;
        for (int i = 0; i < list.Count; i++)
        {
            // Skips key groups that have no array, no interaction slot, or no key codes there. Any
            // code in any group counts.
            if (list[i].kcaArray == null || list[i].kcaArray.Length <= index || list[i].kcaArray[index] == null || list[i].kcaArray[index].keyCode == null)
                continue;
            KeyCode[] kcs = list[i].kcaArray[index].keyCode;
            for (int j = 0; j < kcs.Length; j++)
            {
                if (IsPressKey(kcs[j], state))
                    return true;
            }
        }
        return false;
    }
    #endregion
}
