/// <summary>
/// Declares a named skill type with no members of its own.
/// </summary>
[SkillInfo(Name = "冰")]
public class SK_Ice : Skill
{
    
}
