/// <summary>
/// 按键事件类型（与 XInput 的按键状态一致）
/// </summary>
public enum EventType
{
    /// <summary>按下</summary>
    KeyDown = 0,
    /// <summary>按住</summary>
    KeyPersist = 1,
    /// <summary>抬起</summary>
    KeyUp = 2,
}
