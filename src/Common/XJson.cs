using Newtonsoft.Json;

/// <summary>
/// JSON 转换（Newtonsoft.Json）
/// </summary>
public static class XJson
{
    private static JsonSerializerSettings settings = new JsonSerializerSettings()
    {
        //Unity 的向量等有指向同类型的属性（normalized），忽略循环引用
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    /// <summary>
    /// 对象转 JSON
    /// </summary>
    public static string ToJson(object obj, bool indented = false)
    {
        return JsonConvert.SerializeObject(obj, indented ? Formatting.Indented : Formatting.None, settings);
    }

    /// <summary>
    /// JSON 转对象
    /// </summary>
    public static T ToObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

}
