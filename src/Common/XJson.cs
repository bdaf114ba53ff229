/*
 * Serializes objects to and from JSON with Newtonsoft.Json, using shared settings. A custom
 * contract resolver writes UnityEngine structs as their public fields only and drops
 * delegate-typed fields from other types. Reference loops are skipped instead of raising an error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// JSON 转换（Newtonsoft.Json）
/// </summary>
public static class XJson
{
    /// <summary>
    /// Unity 的向量、颜色等结构只写公有字段（不写 normalized、magnitude 等计算出的属性）
    /// </summary>
    internal class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            // Structs such as vectors and colors get their public instance fields. A UnityEngine
            // struct without public fields falls through to the default members.
            if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
            {
                FieldInfo[] fields = objectType.GetFields(BindingFlags.Public | BindingFlags.Instance);
                if (fields.Length > 0)
                {
                    return new List<MemberInfo>(fields);
                }
            }
            //委托（如单位数据的回调）不是数据，不写
            List<MemberInfo> members = base.GetSerializableMembers(objectType);
            // Only fields are filtered, so a property of delegate type would still be written.
            members.RemoveAll(m => m is FieldInfo f && typeof(Delegate).IsAssignableFrom(f.FieldType));
            return members;
        }
    }

    /// <summary>
    /// A single shared instance, so the resolver's per-type contract cache is reused by every call.
    /// </summary>
    internal static readonly IContractResolver resolver = new UnityContractResolver();

    private static JsonSerializerSettings settings = new JsonSerializerSettings()
    {
        ContractResolver = resolver,
        //Unity 的其他类型可能有指向同类型的属性，忽略循环引用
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
        // Uses the same settings as ToJson, so data written by ToJson reads back through the same
        // member rules.
        return JsonConvert.DeserializeObject<T>(json, settings);
    }
}
