using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// 内置单位目录里只按名字出现的技能（传送带、禁止跳跃、氧气、通行检测……）
/// </summary>
public class SkillTests
{
    //和 UnitTests 一样用代码做一个有一排砖块地面的游戏，再放上这些单位
    static CharacterUnit StartGame(params (string type, float x, float y)[] units)
    {
        MethodInfo start = typeof(UnitTests).GetMethod("StartGame", BindingFlags.NonPublic | BindingFlags.Static);
        return (CharacterUnit)start.Invoke(null, new object[] { units });
    }

    static KeyCode Key(CharacterUnit player, ControlKey ck)
    {
        return player.GetPlayer().GetPlayerInput().GetKeyCode((int)ck);
    }

    static T GetSkill<T>(string type) where T : Skill
    {
        return (T)UnitManager.GetInstance().UnitList.First(u => u && u.UD.type == type).GetSkill(typeof(T));
    }

    //跳一下，返回升起的高度
    static float JumpHeight(CharacterUnit player)
    {
        float y = player.GetPos().y;
        float top = y;
        StandIn.TapKey(Key(player, ControlKey.Jump));
        for (int i = 0; i < 30; i++)
        {
            StandIn.RunFrame();
            top = Mathf.Max(top, player.GetPos().y);
        }
        StandIn.RunFrames(60);
        return top - y;
    }

    //按住按键直到条件成立（最多 maxFrames 帧）
    static void HoldUntil(KeyCode key, System.Func<bool> done, int maxFrames)
    {
        StandIn.PressKey(key);
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            StandIn.RunFrame();
        }
        StandIn.ReleaseKey(key);
        StandIn.RunFrame();
    }

    [Fact]
    public void ConveyerBeltMovesTheUnitStandingOnItAlongItsDirection()
    {
        //传送带在起点正下方，默认方向朝右：玩家落在上面后被送到右边
        CharacterUnit player = StartGame(("ConveyerBelt", 0, 0.64f));
        StandIn.RunFrames(40);

        Assert.True(player.GetPos().x > 0.3f);
    }

    [Fact]
    public void PlayerCannotJumpInsideTheNoJumpingRegionOnly()
    {
        CharacterUnit player = StartGame(("NoJumping", 0, 0.64f));
        StandIn.RunFrames(60);
        Assert.True(JumpHeight(player) < 0.05f);

        //走出区域后又可以跳
        HoldUntil(Key(player, ControlKey.Right), () => false, 30);
        Assert.True(JumpHeight(player) > 0.5f);
    }

    [Fact]
    public void PlayerDrownsInWaterWhenTheOxygenRunsOut()
    {
        CharacterUnit player = StartGame(("Water", 0, 0.64f));
        GetSkill<SK_Oxygen>("Water").oxygenTime = 1;
        StandIn.RunFrames(40);
        Assert.False(player.IsDeath());

        StandIn.RunFrames(40);
        Assert.True(player.IsDeath());
    }

    [Fact]
    public void PassInspectionBlocksThePlayerUntilAllGoldIsCollected()
    {
        //通行检测右边和起点左边各有一个金币：收集左边的之后仍被挡住，收集全部后可以通过
        CharacterUnit player = StartGame(("PassInspection", 1.28f, 0.64f), ("Gold", 1.92f, 0.6f), ("Gold", -1.28f, 0.6f));
        StandIn.RunFrames(60);
        HoldUntil(Key(player, ControlKey.Left), () => GameResourceManager.GetResourceData("Gold").value == 1, 100);
        HoldUntil(Key(player, ControlKey.Right), () => false, 80);
        Assert.True(player.GetPos().x < 1.28f - 0.32f);

        GameResourceManager.AddResource("Gold", 1);
        HoldUntil(Key(player, ControlKey.Right), () => player.GetPos().x > 1.5f, 60);
        Assert.True(player.GetPos().x > 1.5f);
    }
}
