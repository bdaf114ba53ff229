/// <summary>
/// 运行平台
/// </summary>
public enum GamePlatform
{
    PC,
    Phone,
}
