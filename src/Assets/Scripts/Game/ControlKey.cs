/// <summary>
/// 控制键：值为按键组（KeyManager 默认按键 W S A D J I O R K N / 方向键+小键盘）中键位的序号
/// </summary>
public enum ControlKey
{
    /// <summary>
    /// Values 0 to 9 are key slot indices. None is -1, which Enum.GetValues lists last because it
    /// orders by unsigned value.
    /// </summary>
    [Info(Name = "上")]
    Up = 0,
    [Info(Name = "下")]
    Down = 1,
    [Info(Name = "左")]
    Left = 2,
    [Info(Name = "右")]
    Right = 3,
    [Info(Name = "跳跃")]
    Jump = 4,
    [Info(Name = "切换物品")]
    Item = 5,
    [Info(Name = "交互")]
    Interaction = 6,
    [Info(Name = "重生")]
    Revive = 7,
    [Info(Name = "小跳")]
    MJump = 8,
    [Info(Name = "使用物品")]
    UseItem = 9,
    /// <summary>无（不对应键位，排在最后，按键面板中隐藏）</summary>
    [Info(Name = "无")]
    None = -1,
}
