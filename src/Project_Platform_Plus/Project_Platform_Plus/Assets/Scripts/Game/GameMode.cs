/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode
{
    /// <summary>
    /// Each mode carries an Info attribute with a Chinese name.
    /// </summary>
    [Info(Name = "常规模式")]
    None,
    [Info(Name = "竞速模式")]
    Competitive,
    [Info(Name = "录像回放")]
    Playback,
    [Info(Name = "世界模式")]
    World,
}
