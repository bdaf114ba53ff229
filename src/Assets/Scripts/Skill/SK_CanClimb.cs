/// <summary>
/// 可攀爬：玩家可以贴着带这个技能的墙下滑并蹬墙跳（由SK_PlayerControl检测）
/// </summary>
[SkillInfo(Name = "可攀爬")]
public class SK_CanClimb : Skill
{
}
