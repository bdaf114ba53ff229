/*
 * Starts games with built-in units placed at given positions and runs frames to check their
 * skills: a conveyor belt moves the player, no-jump regions block jumping, water kills the player
 * once oxygen runs out, pass inspection waits for gold, save points record spawn points, and drop
 * makes a unit fall. Each test reads positions, death, resources or spawn points after a fixed
 * number of frames.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 内置单位目录里只按名字出现的技能（传送带、禁止跳跃、氧气、通行检测……）
/// </summary>
public class SkillTests : GameTest
{
    //跳一下，返回升起的高度
    static float JumpHeight(CharacterUnit player)
    {
        float y = player.GetPos().y;
        float top = y;
        StandIn.TapKey(KeyCode.J);
        // The peak is sampled over 30 frames only. The 60 frames after that are run but not
        // sampled, so the return value is the rise of this one jump.
        for (int i = 0; i < 30; i++)
        {
            StandIn.RunFrame();
            top = Mathf.Max(top, player.GetPos().y);
        }
        StandIn.RunFrames(60);
        return top - y;
    }

    [Fact]
    public void ConveyerBeltMovesTheUnitStandingOnItAlongItsDirection()
    {
        //传送带在起点正下方，默认方向朝右：玩家落在上面后被送到右边
        CharacterUnit player = StartGame(("ConveyerBelt", 0, 0.64f));
        StandIn.RunFrames(40);

        // The player starts at x 0, so passing 0.3 within 40 frames shows a push to the right.
        Assert.True(player.GetPos().x > 0.3f);
    }

    [Fact]
    public void PlayerCannotJumpInsideTheNoJumpingRegionOnly()
    {
        CharacterUnit player = StartGame(("NoJumping", 0, 0.64f));
        StandIn.RunFrames(60);
        // Inside the region the rise stays under 0.05. Outside it must exceed 0.5, the same bar
        // the plain jump test uses.
        Assert.True(JumpHeight(player) < 0.05f);

        //走出区域后又可以跳
        HoldUntil(KeyCode.D, () => false, 30);
        Assert.True(JumpHeight(player) > 0.5f);
    }

    [Fact]
    public void PlayerDrownsInWaterWhenTheOxygenRunsOut()
    {
        CharacterUnit player = StartGame(("Water", 0, 0.64f));
        // An oxygen time of 1 keeps the test short: the player is alive after 40 frames and dead
        // after 80.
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
        // Only the left coin can be reached, so the gold count reaches 1 here and stops there.
        HoldUntil(KeyCode.A, () => Resource("Gold") == 1, 100);
        HoldUntil(KeyCode.D, () => false, 80);
        // The player must stay left of 1.28 - 0.32 = 0.96, where the inspection unit's left side
        // is taken to be.
        Assert.True(player.GetPos().x < 1.28f - 0.32f);

        // Adds the second gold directly, since the right coin lies beyond the barrier.
        GameResourceManager.AddResource("Gold", 1);
        HoldUntil(KeyCode.D, () => player.GetPos().x > 1.5f, 60);
        Assert.True(player.GetPos().x > 1.5f);
    }

    //竞技模式：玩家的子弹打中存档点(IW)，保存这个玩家的重生点
    [Fact]
    public void InCompetitiveModeThePlayersBulletSavesThePlayersSpawnPoint()
    {
        CharacterUnit player = StartGame(("IW_Save", 1.28f, 0.64f));
        // The mode is set after StartGame, before any frames run.
        Game.GetInstance().gameMode = GameMode.Competitive;
        StandIn.RunFrames(60);

        Unit bullet = Unit.Create("PlayerBullet", new Vector3(0.5f, 0.64f, 0));
        // Links the bullet to the player, so the spawn point saved is this player's.
        bullet.SetAssUnit(player);
        bullet.LastsMove_SpeedDir(8, new Vector2(2, 0.64f));
        StandIn.RunFrames(60);

        // The spawn x must equal the save point's x of 1.28 to two decimals.
        Assert.Equal(1.28f, player.GetPlayer().GetSpawnPoint().x, 2);
    }

    //碰撞交互：子弹先碰到存档点不算次数，玩家碰到时替玩家交互，保存重生点
    [Fact]
    public void CollisionInteractionInteractsForThePlayerOnly()
    {
        CharacterUnit player = StartGame(("IW_Save", 1.28f, 0.64f));
        // Adds collision interaction to the save point's own unit.
        GetSkill<SK_SaveSpawnPoint>("IW_Save").unit.AddSkill(typeof(SK_CollisionInteraction));
        // A plain bullet falls onto the save point first. It must use up no trigger, or the
        // player's later touch would not save.
        Unit.Create("Bullet", new Vector3(1.28f, 2, 0)).LastsMove_SpeedDir(8, new Vector2(1.28f, 0));
        StandIn.RunFrames(60);
        HoldUntil(KeyCode.D, () => player.GetPos().x > 1.28f, 100);
        // The two extra frames let the interaction that SK_CollisionInteraction defers on its
        // frame timer run.
        StandIn.RunFrames(2);

        Assert.Equal(1.28f, player.GetPlayer().GetSpawnPoint().x, 2);
    }

    //下落：掉落开始后单位往下掉，不往上升
    [Fact]
    public void DropSkillMakesTheUnitFall()
    {
        StartGame();
        Unit gold = Unit.Create("Gold", new Vector3(1.28f, 3, 0));
        ((SK_Drop)gold.AddSkill(typeof(SK_Drop))).dropStartTime = 0.1f;
        StandIn.RunFrames(20);

        Assert.True(gold.GetPos().y < 2.5f);
    }
}
