/*
 * Turns one player's keyboard bindings into per-frame key events and a two-axis direction, and
 * publishes them through four events. For the player flagged with useHandleK, it also reads a
 * gamepad. Update must run once per frame: it clears the frame flags, runs KeystrokeDetection over
 * the gamepad key set and then the player's key set, zeroes any axis nothing touched, and finally
 * polls the extra key listeners. Each detection pass records the frame's input into an InputInfo.
 * GetInputInfo exposes that record so it can be replayed elsewhere through SetInput, as OnRead
 * does for SETINPUT messages that match the player's ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using static Data;
public class PlayerInput
{
    /// <summary>
    /// While true, Update returns at once, so the axes, the recorded info and all events stay as
    /// they were.
    /// </summary>
    public bool isClose = false;
    Player player;
    /// <summary>
    /// Stick sources: only the first entry reads Unity input axes by its names, and only while
    /// axis_ES is zero; every later entry always takes axis_ES.
    /// </summary>
    public HandleControl[] hcs = new HandleControl[] { new HandleControl("Horizontal_J", "Vertical_J"), new HandleControl("Xbox +X", "Xbox +Y") };
    /// <summary>
    /// Extra single-key callbacks, polled at the end of each Update in the order they were added.
    /// </summary>
    public List<KeyListeners> keyListenersList = new List<KeyListeners>();
    public const string SETINPUT = "[SetInput]";
    /// <summary>
    /// Snapshot of the current frame's input; Update resets its flags through Init and
    /// KeystrokeDetection fills it.
    /// </summary>
    InputInfo ii = new InputInfo();
    public delegate void D_Input(ControlKey ck, int type);
    public delegate void D_InputAxis(Vector2 axis);
    /// <summary>
    /// Binds one KeyCode and a state to a callback; Check has to be called each frame to fire it.
    /// </summary>
    public class KeyListeners
    {
        public KeyListeners()
        {

        }
        public int state = 0;
        public KeyCode keyCode;
        public string Key
        {
            // Looks up the KeyCode whose enum name exactly equals the given text; when no name
            // matches, keyCode keeps its previous value, which is KeyCode.None on a new listener.
            set
            {
                foreach (KeyCode kc in (KeyCode[])System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (value == kc.ToString())
                    {
                        this.keyCode = kc;
                        break;
                    }
                }
            }
        }
        public D_Void callback;
        public void Check()
        {
            // What state means is decided by XInput.IsPressKey; on a match the key is stored in
            // FunctionVar.lastKey before the callback runs.
            if (XInput.IsPressKey(keyCode, state))
            {
                FunctionVar.lastKey = keyCode;
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
    public class HandleControl
    {
        public string xName;
        public string yName;
        public Vector2 handleAxis;
        /// <summary>
        /// Value from the last pass that counted as stick input, so a stick returning to zero still
        /// gets one more pass that writes zero to the axes.
        /// </summary>
        public Vector2 lastHandleAxis;
        public HandleControl(string x, string y)
        {
            this.xName = x;
            this.yName = y;
        }
    }
    /// <summary>
    /// Serializable record of one frame's input: the four flags say which parts are valid, and ck,
    /// state and axis hold the values.
    /// </summary>
    public class InputInfo
    {
        public int index = 0;
        public bool isInputAxis = false;
        public bool isInputAxisIC = false;
        public bool isInput = false;
        public bool isInputIC = false;
        public VectorData vd;
        public ControlKey ck;
        public int state;
        public InputInfo()
        {
        }
        public void Init()
        {
            isInput = false;
            isInputIC = false;
            isInputAxis = false;
            isInputAxisIC = false;
        }
        /// <summary>
        /// Not serialized itself; the value travels as vd, and a missing vd reads as zero.
        /// </summary>
        [JsonIgnore]
        public Vector2 axis
        {
            get
            {
                if (vd != null)
                {
                    return vd.ToVector2();
                }
                else
                {
                    return Vector2.zero;
                }
            }
            set
            {
                vd = VectorData.Create(value);
            }
        }
        /// <summary>
        /// True when no flag is set, meaning nothing was recorded this frame.
        /// </summary>
        public bool IsInit()
        {
            if (isInput || isInputIC || isInputAxis || isInputAxisIC) return false;
            return true;
        }
    }
    public void SetPlayer(Player player)
    {
        this.player = player;
    }
    /// <summary>
    /// When set, Update also runs the gamepad key set and the stick loop; PlayerManager sets it for
    /// the first player added.
    /// </summary>
    public bool useHandleK = false;
    /// <summary>
    /// External stick value; when nonzero it replaces the first stick's reading as well.
    /// </summary>
    public Vector2 axis_ES = Vector2.zero;
    Vector2 axis = Vector2.zero;
    Vector2 axis_IC = Vector2.zero;
    Vector2 lastAxis = Vector2.zero;
    Vector2 lastAxis_IC = Vector2.zero;
    bool isHandleAxisInput = false;
    bool isAxisInput = false;
    bool isAxisInput_IC = false;
    Key k;
    Key handleK;
    #region 静态
    /// <summary>
    /// Negative indexes are treated as 0, and an index with no key set in KeyManager yields null.
    /// The gamepad key set has nine slots: the first four, which KeystrokeDetection treats as
    /// directions, are KeyCode.None, so gamepad direction comes only from the stick, and the rest
    /// map to joystick buttons.
    /// </summary>
    public static PlayerInput Create(int index)
    {
        if (index < 0)
        {
            index = 0;
        }
        if (!KeyManager.keyExist(index))
        {
            return null;
        }
        return new PlayerInput()
        {
            k = KeyManager.GetInstance().list[index],
            handleK = KeyManager.CreateKey("手柄", new KeyCodeArray[]
            {
                new KeyCodeArray(new KeyCode[] { KeyCode.None }),
                new KeyCodeArray(new KeyCode[] { KeyCode.None }),
                new KeyCodeArray(new KeyCode[] { KeyCode.None }),
                new KeyCodeArray(new KeyCode[] { KeyCode.None }),
                new KeyCodeArray(new KeyCode[] { KeyCode.Joystick1Button0 }),
                new KeyCodeArray(new KeyCode[] { KeyCode.Joystick1Button2 }),
                new KeyCodeArray(new KeyCode[] { KeyCode.Joystick1Button1 }),
                new KeyCodeArray(new KeyCode[] { KeyCode.Joystick1Button3 }),
                new KeyCodeArray(new KeyCode[] { KeyCode.Joystick1Button5 })
            }, false),
        };
    }
    #endregion
    #region 动态
    public event D_Input E_Input;
    public event D_Input E_Input_IC;
    public event D_InputAxis E_InputAxis;
    public event D_InputAxis E_InputAxis_IC;
    public Key K
    {
        get
        {
            return k;
        }
    }
    public Vector2 GetAxis()
    {
        return axis;
    }

    public void AddKeyListeners(int state, string key, D_Void callback)
    {
        KeyListeners k = new KeyListeners();
        k.state = state;
        k.Key = key;
        k.callback = callback;
        keyListenersList.Add(k);
    }
    /// <summary>
    /// Returns null when nothing was recorded this frame; otherwise the shared instance, which the
    /// next Update resets.
    /// </summary>
    public InputInfo GetInputInfo()
    {
        if (ii.IsInit())
        {
            return null;
        }
        return ii;
    }
    /// <summary>
    /// Out-of-range indexes are clamped to the first or last listener rather than failing; an empty
    /// list gives null.
    /// </summary>
    public KeyListeners GetKeyListeners(int index)
    {
        if (keyListenersList.Count <= 0)
        {
            return null;
        }
        if (index < 0)
        {
            index = 0;
        }
        if (index >= keyListenersList.Count)
        {
            index = keyListenersList.Count - 1;
        }
        return keyListenersList[index];
    }
    /// <summary>
    /// Runs one key set: slots 0 to 3 steer the axes (0 up, 1 down, 2 left, 3 right), and every
    /// slot with a non-negative state raises an event. The _IC path uses InputState_IC and the
    /// other path InputState, each with its own axis and events. The stick block runs on every call
    /// while useHandleK is set.
    /// </summary>
    private void KeystrokeDetection(Key k)
    {
        if (useHandleK)
        {

            for (int i = 0; i < hcs.Length; i++)
            {
                //手柄轴输入设置
                if (i == 0 && axis_ES == Vector2.zero)
                {
                    hcs[i].handleAxis = new Vector2(Input.GetAxis(hcs[i].xName), Input.GetAxis(hcs[i].yName));
                }
                else
                {
                    hcs[i].handleAxis = axis_ES;
                }
                // Stick overrides keys: once a stick has a value, isHandleAxisInput stops slots 0
                // to 3 from changing the axes for the rest of this frame. Example: the stick goes
                // from (0.5,0) to (0,0); that frame still enters here because lastHandleAxis is
                // nonzero, writes zero to both axes, and after that the condition is false.
                if (hcs[i].handleAxis != Vector2.zero || hcs[i].lastHandleAxis != Vector2.zero)//摇杆输入
                {
                    axis = hcs[i].handleAxis;
                    axis_IC = hcs[i].handleAxis;
                    hcs[i].lastHandleAxis = hcs[i].handleAxis;
                    isHandleAxisInput = true;
                    isAxisInput = true;
                    isAxisInput_IC = true;
                }
            }
        }
        //设置全部按钮数值进行判断
        for (int i = 0; i < k.kcaArray.Length; i++)
        {
            // Axes accumulate across frames: state 0 adds the slot's direction and state 2 takes
            // it back; any other non-negative state changes nothing but still marks the axis as
            // active, so Update does not zero it. Example: pressing up then right gives (0,1) then
            // (1,1), and releasing up then gives (1,0).
            int state_IC = k.kcaArray[i].InputState_IC();//直输入
            if (state_IC >= 0)
            {
                if (i <= 3 && !isHandleAxisInput)
                {
                    isAxisInput_IC = true;
                    if (state_IC == 0)
                    {
                        switch (i)
                        {
                            case 0:
                                axis_IC.y += 1;
                                break;
                            case 1:
                                axis_IC.y += -1;
                                break;
                            case 2:
                                axis_IC.x -= 1;
                                break;
                            case 3:
                                axis_IC.x += 1;
                                break;
                        }
                    }
                    else if (state_IC == 2)
                    {
                        switch (i)
                        {
                            case 0:
                                axis_IC.y -= 1;
                                break;
                            case 1:
                                axis_IC.y -= -1;
                                break;
                            case 2:
                                axis_IC.x -= -1;
                                break;
                            case 3:
                                axis_IC.x -= 1;
                                break;
                        }
                    }
                }
                // Later slots overwrite ii.ck and ii.state, so ii keeps only the last key event of
                // the frame.
                ControlKey ck = k.GetControlKey(i);
                if (E_Input_IC != null)
                {
                    E_Input_IC(ck, state_IC);
                }
                ii.ck = ck;
                ii.state = state_IC;
                ii.isInputIC = true;
            }
            // Same handling as the _IC block, but driven by InputState and feeding axis and
            // E_Input.
            int state = k.kcaArray[i].InputState();//控制输入
            if (state >= 0)
            {
                if (i <= 3 && !isHandleAxisInput)
                {
                    isAxisInput = true;
                    if (state == 0)
                    {
                        switch (i)
                        {
                            case 0:
                                axis.y += 1;
                                break;
                            case 1:
                                axis.y += -1;
                                break;
                            case 2:
                                axis.x -= 1;
                                break;
                            case 3:
                                axis.x += 1;
                                break;
                        }
                    }
                    else if (state == 2)
                    {
                        switch (i)
                        {
                            case 0:
                                axis.y -= 1;
                                break;
                            case 1:
                                axis.y -= -1;
                                break;
                            case 2:
                                axis.x -= -1;
                                break;
                            case 3:
                                axis.x -= 1;
                                break;
                        }
                    }
                }
                ControlKey ck = k.GetControlKey(i);
                if (E_Input != null)
                {
                    E_Input(ck, state);
                }
                ii.ck = ck;
                ii.state = state;
                ii.isInput = true;
            }
        }
        // Axis events fire only on change, with each component clamped to -1..1 before it reaches
        // the listener and ii. lastAxis_IC is updated even when no listener exists, so that change
        // is not reported later.
        if (lastAxis_IC != axis_IC)
        {
            if (E_InputAxis_IC != null)
            {
                Vector2 v = axis_IC;
                v.x = Mathf.Clamp(v.x, -1, 1);
                v.y = Mathf.Clamp(v.y, -1, 1);
                E_InputAxis_IC(v);
                ii.axis = v;
                ii.isInputAxisIC = true;
            }
            lastAxis_IC = axis_IC;
        }
        // Same change test for the control axis; ii stores the clamped copy.
        if (lastAxis != axis)//控制轴数据输入
        {
            if (E_InputAxis != null)
            {
                Vector2 v = axis;
                v.x = Mathf.Clamp(v.x, -1, 1);
                v.y = Mathf.Clamp(v.y, -1, 1);
                E_InputAxis(axis);
                ii.axis = v;
                ii.isInputAxis = true;
            }
            lastAxis = axis;
        }
    }
    /// <summary>
    /// Returns the first KeyCode bound to a slot of the player's key set, or 0 (KeyCode.None) when
    /// the set, the slot or its codes are missing.
    /// </summary>
    public UnityEngine.KeyCode GetKeyCode(int index)
    {
        if (k == null)
        {
            return 0;
        }
        if (k.kcaArray == null || k.kcaArray.Length <= index)
        {
            return 0;
        }
        if (k.kcaArray[index].keyCode == null || k.kcaArray[index].keyCode.Length <= 0)
        {
            return 0;
        }
        return k.kcaArray[index].keyCode[0];
    }
    /// <summary>
    /// Same lookup on the gamepad key set.
    /// </summary>
    public UnityEngine.KeyCode GetKeyCode_Handle(int index)
    {
        if (handleK == null)
        {
            return 0;
        }
        if (handleK.kcaArray == null || handleK.kcaArray.Length <= index)
        {
            return 0;
        }
        if (handleK.kcaArray[index].keyCode == null || handleK.kcaArray[index].keyCode.Length <= 0)
        {
            return 0;
        }
        return handleK.kcaArray[index].keyCode[0];
    }
    /// <summary>
    /// Order matters: flags are cleared first, and the gamepad pass runs before the keyboard pass
    /// so a stick value blocks key-driven direction. Axes with no input this frame are zeroed
    /// before the listeners run.
    /// </summary>
    public void Update()
    {
        if (isClose)
        {
            return;
        }
        isHandleAxisInput = false;
        isAxisInput = false;
        isAxisInput_IC = false;
        ii.Init();//初始化输入信息
        if (useHandleK)
        {
            KeystrokeDetection(handleK);
        }
        KeystrokeDetection(k);
        // An axis not touched by a stick or direction key this frame snaps back to zero.
        if (!isAxisInput)
        {
            axis = Vector2.zero;
        }
        if (!isAxisInput_IC)
        {
            axis_IC = Vector2.zero;
        }
        for (int a = 0; a < keyListenersList.Count; a++)
        {
            keyListenersList[a].Check();
        }

    }
    #endregion
    /// <summary>
    /// Replays a recorded InputInfo through the events without reading devices; both axis events
    /// receive the same stored axis, and both key events the same ck and state.
    /// </summary>
    public void SetInput(InputInfo ii)
    {
        if (ii.isInputAxis && E_InputAxis != null)
        {
            E_InputAxis(ii.axis);
        }
        if (ii.isInputAxisIC && E_InputAxis_IC != null)
        {
            E_InputAxis_IC(ii.axis);
        }
        if (ii.isInput && E_Input != null)
        {
            E_Input(ii.ck, ii.state);
        }
        if (ii.isInputIC && E_Input_IC != null)
        {
            E_Input_IC(ii.ck, ii.state);
        }
    }
    /// <summary>
    /// Only SETINPUT payloads whose index equals this player's playerID are replayed, through the
    /// player's own PlayerInput.
    /// </summary>
    private void OnRead(NetCallbackInfo nci)
    {
        if (nci.type == SETINPUT)
        {
            InputInfo ii = nci.GetData<InputInfo>();
            if (ii != null)
            {
                if (player != null)
                {
                    if (ii.index == player.GetPlayerInfo().playerID)
                    {
                        player.GetPlayerInput().SetInput(ii);
                    }
                }
            }
        }
    }
}
