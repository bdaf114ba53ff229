/*
 * Kills the skill's unit whenever the game is restarted through OnReGame.
 */
using static Data;

public class ReSkill
{ }
/// <summary>
/// 技能_重置死亡
/// </summary>
[SkillInfo(Name = "重置死亡")]
public class SK_ReDeath : Skill
{
    public override void OnReGame()
    {
        base.OnReGame();
        unit.Kill();
    }
}
