/*
 * Builds games in code on a row of brick floor with a player and single built-in units, then
 * drives them with key presses and frame runs. The tests check standing, moving and jumping, death
 * and revival, coins, springs, the exit, wall blocking, sign dialogs, moving to a point, and skill
 * setup from unit data. Most tests run 60 frames first, so the player has landed before input
 * starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 单位与技能：用内置单位在代码里做的游戏（一排砖块地面、玩家、弹簧、尖刺、金币、出口）
/// </summary>
public class UnitTests : GameTest
{
    /// <summary>
    /// Top edge of the floor row. The player's collider bottom is expected to rest here.
    /// </summary>
    const float FLOOR_TOP = 0.32f;

    [Fact]
    public void PlayerFallsOntoTheFloorAndStands()
    {
        CharacterUnit player = StartGame();
        Assert.NotNull(player);
        StandIn.RunFrames(60);
        // The y after 60 frames must stay the same for 30 more frames, to three decimals, with
        // zero vertical velocity.
        float y = player.GetPos().y;
        StandIn.RunFrames(30);

        Assert.True(player.IsCollisionDown());
        Assert.Equal(y, player.GetPos().y, 3);
        Assert.Equal(0, player.r2d.velocity.y);
        //碰撞器的底边在地面上
        Assert.InRange(player.uc.c2d.bounds.min.y, FLOOR_TOP - 0.01f, FLOOR_TOP + 0.001f);
    }

    [Fact]
    public void RightKeyMovesRightAndJumpKeyJumps()
    {
        CharacterUnit player = StartGame();
        StandIn.RunFrames(60);
        Vector2 start = player.GetPos();

        HoldUntil(KeyCode.D, () => false, 25);
        // In 25 frames the player must move over 0.5 to the right while y stays the same to two
        // decimals.
        Assert.True(player.GetPos().x > start.x + 0.5f);
        Assert.Equal(start.y, player.GetPos().y, 2);

        // Ten idle frames come before groundY is read for the jump.
        StandIn.RunFrames(10);
        float groundY = player.GetPos().y;
        StandIn.TapKey(KeyCode.J);
        float top = groundY;
        for (int i = 0; i < 30; i++)
        {
            StandIn.RunFrame();
            top = Mathf.Max(top, player.GetPos().y);
        }
        Assert.True(top > groundY + 0.5f);
        // 120 frames let the jump finish, so the player is back on the floor at groundY.
        StandIn.RunFrames(120);
        Assert.True(player.IsCollisionDown());
        Assert.Equal(groundY, player.GetPos().y, 2);
    }

    [Fact]
    public void SpikeKillsThePlayerAndItRevivesAtTheSpawnPoint()
    {
        CharacterUnit player = StartGame(("Spikes", 1.28f, 0.62f));
        StandIn.RunFrames(60);
        Vector2 spawn = player.GetPlayer().GetSpawnPoint();

        HoldUntil(KeyCode.D, () => player.IsDeath());
        Assert.True(player.IsDeath());

        // R revives the player. After 3 frames it is alive, active and back at the spawn x.
        StandIn.TapKey(KeyCode.R);
        StandIn.RunFrames(3);
        Assert.False(player.IsDeath());
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(spawn.x, player.GetPos().x, 2);
    }

    [Fact]
    public void CoinAddsOneGold()
    {
        CharacterUnit player = StartGame(("Gold", 1.28f, 0.6f));
        StandIn.RunFrames(60);
        // The current gold is read as a baseline, so the check is +1 whatever the start value is.
        float gold = Resource("Gold");

        HoldUntil(KeyCode.D, () => Resource("Gold") != gold);
        StandIn.RunFrames(2);

        Assert.Equal(gold + 1, Resource("Gold"));
        // The `u &&` uses Unity's object truth test, which is false for destroyed units. A
        // collected coin therefore drops out of the check as well.
        Assert.DoesNotContain(UnitManager.GetInstance().UnitList, u => u && u.UD.type == "Gold");
    }

    [Fact]
    public void LandingOnTheSpringBouncesThePlayerUp()
    {
        //弹簧在起点正下方，玩家落到上面
        CharacterUnit player = StartGame(("Spring", 0, 0.64f));
        bool bounced = false;
        float top = 0;
        for (int i = 0; i < 40; i++)
        {
            StandIn.RunFrame();
            // An upward speed over 5 marks the bounce. Height is tracked only from then on, so the
            // starting height cannot satisfy top > 2.
            if (player.r2d.velocity.y > 5) bounced = true;
            if (bounced) top = Mathf.Max(top, player.GetPos().y);
        }
        Assert.True(bounced);
        Assert.True(top > 2);
    }

    [Fact]
    public void ReachingTheGoalWinsTheGame()
    {
        CharacterUnit player = StartGame(("SignExit", 1.28f, 0.64f));
        StandIn.RunFrames(60);
        Assert.False(Game.isWin);

        // Stops on either flag, but only isClearance is asserted.
        HoldUntil(KeyCode.D, () => Game.isWin || GameData.GetInstance().isClearance);

        Assert.True(GameData.GetInstance().isClearance);
    }

    [Fact]
    public void CollisionSidesComeFromTheBoundsAndWallsBlockMoving()
    {
        //一块砖立在地面上，挡在玩家右边
        CharacterUnit player = StartGame(("Wall1", 1.28f, 0.64f));
        StandIn.RunFrames(60);
        // The first collision unit is taken as the floor and must lie below the player.
        Unit floor = player.uc.GetAllCollisionUnit().First();
        Assert.True(floor.GetPos().y < player.GetPos().y);

        HoldUntil(KeyCode.D, () => player.IsCollisionRight(), 100);
        Assert.True(player.IsCollisionRight());
        Assert.True(player.IsCollisionDown());
        float x = player.GetPos().x;
        HoldUntil(KeyCode.D, () => false, 20);
        // The brick at 1.28 has its left side at 0.96. The player's right edge may pass it by
        // 0.002 at most, and x must not change over 20 more pushing frames.
        Assert.True(player.uc.c2d.bounds.max.x <= 1.28f - 0.32f + 0.002f);
        Assert.Equal(x, player.GetPos().x, 2);
    }

    [Fact]
    public void InteractionKeyOpensTheSignsDialog()
    {
        CharacterUnit player = StartGame(("Sign", 0.64f, 0.64f));
        StandIn.RunFrames(60);
        // Walks right until the sign is touched. The dialog must still be closed before O is
        // pressed.
        HoldUntil(KeyCode.D, () => player.uc.GetAllCollisionUnit().Any(u => u.UD.type == "Sign"), 60);
        Assert.False(UI_DialogBox.IsOpen());

        StandIn.TapKey(KeyCode.O);
        StandIn.RunFrames(2);

        Assert.True(UI_DialogBox.IsOpen());
    }

    //移动到原点(0,0)：金币到达原点后停下（没有玩家，金币不会被收集）
    [Fact]
    public void MoveToTheOriginArrivesAndStops()
    {
        // No StartGame here, so there is no player to collect the coins.
        Play(GameData.Create());
        Unit gold = Unit.Create("Gold", new Vector3(1, 1, 0));
        gold.Move_SpeedPos(2, Vector2.zero);
        StandIn.RunFrames(100);

        // Exact equality: the coin must stop on the origin, not near it.
        Assert.Equal(Vector2.zero, gold.GetPos());
        Assert.False(gold.TIsMove());

        //局部坐标模式：移动到父单位里的原点
        Unit child = Unit.Create("Gold", new Vector3(3, 1, 0));
        child.SetParent(Unit.Create("Gold", new Vector3(2, 2, 0)));
        // In move mode 1 the target is read in the parent's coordinates, so GetPos(1) is checked
        // rather than the world position.
        child.SetMoveMode(1);
        child.Move_SpeedPos(2, Vector2.zero);
        StandIn.RunFrames(100);
        Assert.Equal(Vector2.zero, child.GetPos(1));
    }

    [Fact]
    public void SkillManagerAddsTheSkillsOfTheUnitDataWithTheirAttributes()
    {
        // Resets the game data instances and loads the built-in unit data, so that uda can find
        // Spring_Better.
        Start();
        GameData.SetInstance_ED(null);
        GameData gd = GameData.Create();
        GameData.SetInstance(gd);
        gd.LoadData(false);

        //内置单位"弹簧(更强的)"把弹簧技能的力度设为12
        Unit spring = Unit.Create(gd.uda.GetUnitData("Spring_Better"), Vector2.zero);
        SK_Spring sk = (SK_Spring)spring.GetSkill(typeof(SK_Spring));
        // 12 comes from the unit data's skill attributes. The skill must also be bound to this
        // unit and its uc.
        Assert.Equal(12, sk.force);
        Assert.Same(spring, sk.unit);
        Assert.Same(spring.uc, sk.uc);

        //没有的技能不会被添加；移除的技能离开单位
        Assert.Null(SkillManager.CreateSkill(spring.gameObject, SkillAssociationData.Create("SK_NoSuchSkill")));
        spring.RemoveSkill(sk);
        Assert.Null(sk.unit);
        // After removal the skill's unit is null and the count is 0, so Spring_Better carries only
        // this one skill.
        Assert.Equal(0, spring.GetSkillCount());
    }
}
