using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 单位与技能：用内置单位在代码里做的游戏（一排砖块地面、玩家、弹簧、尖刺、金币、出口）
/// </summary>
public class UnitTests
{
    const float FLOOR_TOP = 0.32f;

    //像启动程序一样搭建游戏场景，用代码做一个只有一个关卡的游戏，开始游戏并为玩家创建角色
    internal static CharacterUnit StartGame(params (string type, float x, float y)[] units)
    {
        GameTest.Start();
        //别的测试留下的静态状态
        GameData.SetInstance_ED(null);
        PlayerManager.gamePlayerInfoArray = null;
        Game.InitLevelID = null;
        Game.InitPoint = Data.NullVector2;
        GameEditor.useLevelId = null;
        XInput.OpenControlInput();
        GameData gd = GameData.Create();
        gd.gid.name = "单位测试";
        gd.od.originPos = VectorData.Create(new Vector3(0, 1.5f, 0));
        LevelData ld = new LevelData();
        ld.id = "Level0";
        ld.isInit = true;
        var puds = new List<PlaceUnitData>();
        //地面：一排砖块
        for (int i = -5; i <= 10; i++)
        {
            puds.Add(Place("Wall1", i * 0.64f, 0));
        }
        foreach (var u in units)
        {
            puds.Add(Place(u.type, u.x, u.y));
        }
        ld.puda.pudArray = puds.ToArray();
        gd.lda.da = new ObjectData[] { ld };
        //和载入场景一样先载入游戏数据，再进入游戏场景
        GameData.SetInstance(gd);
        gd.LoadData(false);

        typeof(Scene).GetField("sceneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "Game");
        StandIn.BuildObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        var canvas = StandIn.BuildObject("Canvas", typeof(RectTransform), typeof(Canvas));
        foreach (var type in new[] { typeof(Game), typeof(GameCamera), typeof(UI_Game), typeof(UI_InfoPanel), typeof(UI_InfoInputBox), typeof(UI_GameResourcePanel) })
        {
            bool ui = type.Name.StartsWith("UI_");
            var go = ui ? StandIn.BuildObject(type.Name, typeof(RectTransform), type) : StandIn.BuildObject(type.Name, type);
            go.tag = type.Name;
            if (ui) go.transform.SetParent(canvas.transform, false);
        }

        StandIn.RunFrames(2);
        Game.GetInstance().GameStart();
        StandIn.RunFrames(2);
        Game.GetInstance().CreatePlayerUnit();
        StandIn.RunFrames(2);
        return (CharacterUnit)Unit.GetPlayerUnit();
    }

    static PlaceUnitData Place(string type, float x, float y)
    {
        var pud = new PlaceUnitData();
        pud.ID = type + "_" + x + "_" + y;
        pud.type = type;
        pud.pos = VectorData.Create(new Vector3(x, y, 0));
        return pud;
    }

    internal static KeyCode Key(CharacterUnit player, ControlKey ck)
    {
        return player.GetPlayer().GetPlayerInput().GetKeyCode((int)ck);
    }

    //按住按键直到条件成立（最多 maxFrames 帧）
    internal static void HoldUntil(KeyCode key, System.Func<bool> done, int maxFrames = 200)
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
    public void PlayerFallsOntoTheFloorAndStands()
    {
        CharacterUnit player = StartGame();
        Assert.NotNull(player);
        StandIn.RunFrames(60);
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

        HoldUntil(Key(player, ControlKey.Right), () => false, 25);
        Assert.True(player.GetPos().x > start.x + 0.5f);
        Assert.Equal(start.y, player.GetPos().y, 2);

        StandIn.RunFrames(10);
        float groundY = player.GetPos().y;
        StandIn.TapKey(Key(player, ControlKey.Jump));
        float top = groundY;
        for (int i = 0; i < 30; i++)
        {
            StandIn.RunFrame();
            top = Mathf.Max(top, player.GetPos().y);
        }
        Assert.True(top > groundY + 0.5f);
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

        HoldUntil(Key(player, ControlKey.Right), () => player.IsDeath());
        Assert.True(player.IsDeath());

        StandIn.TapKey(Key(player, ControlKey.Revive));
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
        float gold = GameResourceManager.GetResourceData("Gold").value;

        HoldUntil(Key(player, ControlKey.Right), () => GameResourceManager.GetResourceData("Gold").value != gold);
        StandIn.RunFrames(2);

        Assert.Equal(gold + 1, GameResourceManager.GetResourceData("Gold").value);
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

        HoldUntil(Key(player, ControlKey.Right), () => Game.isWin || GameData.GetInstance().isClearance);

        Assert.True(GameData.GetInstance().isClearance);
    }

    [Fact]
    public void CollisionSidesComeFromTheBoundsAndWallsBlockMoving()
    {
        //一块砖立在地面上，挡在玩家右边
        CharacterUnit player = StartGame(("Wall1", 1.28f, 0.64f));
        StandIn.RunFrames(60);
        Unit floor = player.uc.GetAllCollisionUnit().First();
        Assert.True(floor.GetPos().y < player.GetPos().y);

        HoldUntil(Key(player, ControlKey.Right), () => player.IsCollisionRight(), 100);
        Assert.True(player.IsCollisionRight());
        Assert.True(player.IsCollisionDown());
        float x = player.GetPos().x;
        HoldUntil(Key(player, ControlKey.Right), () => false, 20);
        Assert.True(player.uc.c2d.bounds.max.x <= 1.28f - 0.32f + 0.002f);
        Assert.Equal(x, player.GetPos().x, 2);
    }

    [Fact]
    public void InteractionKeyOpensTheSignsDialog()
    {
        CharacterUnit player = StartGame(("Sign", 0.64f, 0.64f));
        StandIn.RunFrames(60);
        HoldUntil(Key(player, ControlKey.Right), () => player.uc.GetAllCollisionUnit().Any(u => u.UD.type == "Sign"), 60);
        Assert.False(UI_DialogBox.IsOpen());

        StandIn.TapKey(Key(player, ControlKey.Interaction));
        StandIn.RunFrames(2);

        Assert.True(UI_DialogBox.IsOpen());
    }

    [Fact]
    public void SkillManagerAddsTheSkillsOfTheUnitDataWithTheirAttributes()
    {
        GameTest.Start();
        GameData.SetInstance_ED(null);
        GameData gd = GameData.Create();
        GameData.SetInstance(gd);
        gd.LoadData(false);

        //内置单位"弹簧(更强的)"把弹簧技能的力度设为12
        Unit spring = Unit.Create(gd.uda.GetUnitData("Spring_Better"), Vector2.zero);
        SK_Spring sk = (SK_Spring)spring.GetSkill(typeof(SK_Spring));
        Assert.Equal(12, sk.force);
        Assert.Same(spring, sk.unit);
        Assert.Same(spring.uc, sk.uc);

        //没有的技能不会被添加；移除的技能离开单位
        Assert.Null(SkillManager.CreateSkill(spring.gameObject, SkillAssociationData.Create("SK_NoSuchSkill")));
        spring.RemoveSkill(sk);
        Assert.Null(sk.unit);
        Assert.Equal(0, spring.GetSkillCount());
    }
}
