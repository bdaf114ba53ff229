/// <summary>
/// XInput 使用的按键（值与 KeyCode 相同）
/// </summary>
public enum XInputKey
{
    /// <summary>空格</summary>
    Space = 32,
}
