/// <summary>
/// 带类型名的 JSON 数据（type 为数据类名，json 为数据内容）
/// </summary>
public class JsonData
{
    public string type;
    public string json;
}
