/// <summary>
/// 物体属性数据：记录对象的一个字段值
/// </summary>
[System.Serializable]
public class ObjectAttributesData
{
    /// <summary>
    /// 对象类型名称
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "o")]
    public string objectName;

    /// <summary>
    /// 字段名、类型和值
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "v")]
    public VarData vd = new VarData();
}
