using System;

/// <summary>
/// 技能信息（标记在技能类上）
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class SkillInfoAttribute : Attribute
{
    /// <summary>技能名称</summary>
    public string Name;
    /// <summary>作用的目标类型</summary>
    public string AffectTargetType;
    /// <summary>目标类型</summary>
    public SkillData.TargetType TargetType = SkillData.TargetType.All;
}
