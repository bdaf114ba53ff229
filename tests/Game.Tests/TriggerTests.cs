/*
 * Builds triggers in code the way the function editor would: Function looks up a FunctionInfo by
 * type letter, declaring type and name, and MakeTrigger combines a game-start event, a comparison
 * of 1 with its argument and a SetVariable action for hp = 5. Most tests round-trip the trigger
 * through XJson before GameStart plays it, so saving and running are checked together. Whether hp
 * appears in VarManager.varDataDic shows whether the condition passed. VarData tests cover
 * constants, return functions and the value panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// 触发器：函数目录、触发器的保存加载与运行
/// </summary>
public class TriggerTests : GameTest
{
    //像函数编辑器一样创建函数数据：选择函数，设置类型
    static FunctionData Function(string type, string declaringType, string name)
    {
        FunctionData fd = new FunctionData(FunctionManager.GetFunctionInfo(type, declaringType, name));
        // The type letter is set apart from the looked-up info: A action, C condition, E event, R
        // return, as used below.
        fd.type = type;
        return fd;
    }

    //事件 游戏开始，条件 1 == number，动作 设置全局变量 整数 hp = 5
    static TriggerData MakeTrigger(int number)
    {
        FunctionData c = Function("C", "ConditionFunction", "IntegerComparison");
        c.varDataArray[0].Set(1);
        // Slots 0 and 2 get the compared values, so MakeTrigger(1) passes and MakeTrigger(2)
        // fails; slot 1 keeps its default.
        c.varDataArray[2].Set(number);
        FunctionData a = Function("A", "VarManager", "SetVariable");
        // Slot 1 names the variable and slot 2 gives its value.
        a.varDataArray[1].Set(new VariableName() { value = "hp" });
        a.varDataArray[2].Set(5);
        TriggerData td = new TriggerData();
        td.eventData.Set(Function("E", "Game", "E_GameStart"));
        td.conditionData.Set(c);
        td.actionData.Set(a);
        return td;
    }

    //游戏开始（经载入场景进入游戏场景）：游戏注册它的触发器，发送游戏开始事件
    static void GameStart(TriggerData td)
    {
        GameData gd = GameData.Create();
        // The trigger goes into a new GameData's trigger list before Play, so it is registered
        // when the game starts.
        gd.tda.Add(td);
        Play(gd);
    }

    [Fact]
    public void FunctionManager_ListsActionEventAndReturnFunctions()
    {
        Start();
        List<string> errors = new List<string>();
        // Only LogType.Error messages are collected while every function's text is built.
        Application.LogCallback log = (condition, stackTrace, type) => { if (type == LogType.Error) errors.Add(condition); };
        Application.logMessageReceived += log;
        try
        {
            foreach (string type in new[] { "A", "E", "R" })
            {
                FunctionInfo[] infos = FunctionManager.GetFunctionInfos(type);
                Assert.NotEmpty(infos);
                foreach (FunctionInfo fi in infos)
                {
                    FunctionData fd = new FunctionData(fi);
                    fd.type = type;
                    // Each default-made function must give text without logging an error.
                    Assert.NotNull(fd.GetValueText(true, false));
                }
            }
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Empty(errors);
        //排序：动作以ActionFunction开始，条件以ConditionFunction开始，事件以Game开始
        Assert.Equal(typeof(ActionFunction), FunctionManager.GetFunctionInfos("A")[0].DeclaringType);
        Assert.Equal(typeof(ConditionFunction), FunctionManager.GetFunctionInfos("C")[0].DeclaringType);
        Assert.Equal(typeof(Game), FunctionManager.GetFunctionInfos("E")[0].DeclaringType);
    }

    [Fact]
    public void Trigger_SavedAndLoaded_SetsVariableWhenGameStarts()
    {
        // Round-trips through JSON before running, so a loaded trigger behaves like a new one.
        TriggerData td = XJson.ToObject<TriggerData>(XJson.ToJson(MakeTrigger(1)));
        Assert.Equal("设置整数hp = 5", td.actionData.GetValueText());
        GameStart(td);
        Assert.Equal(5, VarManager.varDataDic["hp"]);
    }

    [Fact]
    public void Trigger_ConditionFalse_DoesNotSetVariable()
    {
        TriggerData td = XJson.ToObject<TriggerData>(XJson.ToJson(MakeTrigger(2)));
        GameStart(td);
        // 1 == 2 is false, so the action never runs and hp is never created.
        Assert.False(VarManager.varDataDic.ContainsKey("hp"));
    }

    [Fact]
    public void OldEventName_IsRegisteredOnGameStart()
    {
        TriggerData td = MakeTrigger(1);
        // An event written by hand under EventFunctionManager.GameStart, with no FunctionInfo
        // behind it, must still register on game start after the JSON round trip.
        td.eventData.Set(new FunctionData() { declaringType = "EventFunctionManager", name = "GameStart", type = "E" });
        GameStart(XJson.ToObject<TriggerData>(XJson.ToJson(td)));
        Assert.Equal(5, VarManager.varDataDic["hp"]);
    }

    //玩家单位事件"移动结束"：金币移动时不运行，玩家单位移动时运行
    [Fact]
    public void PlayerUnitEvent_RunsForThePlayerUnitOnly()
    {
        FunctionData e = Function("E", "Unit", "RegisteredPlayerUnitEvent");
        e.varDataArray[0].Set(UnitEvent.MoveEnd);
        TriggerData td = MakeTrigger(1);
        td.eventData.Set(e);
        GameData gd = GameData.Create();
        gd.tda.Add(td);
        // The game gets one initial level, Level0.
        gd.lda.da = new ObjectData[] { new LevelData() { id = "Level0", isInit = true } };
        Play(gd);
        Unit.Create("Gold", new Vector3(1, 1, 0)).Move(new Vector2(2, 1));
        Assert.False(VarManager.varDataDic.ContainsKey("hp"));

        // The player is created after Play and given 2 frames before its move; only that move sets
        // hp.
        Game.GetInstance().CreatePlayerUnit();
        StandIn.RunFrames(2);
        Unit.GetPlayerUnit().Move(new Vector2(0, 2));
        Assert.Equal(5, VarManager.varDataDic["hp"]);
    }

    [Fact]
    public void VarData_KeepsConstantsAndRunsReturnFunctions()
    {
        Start();
        VarData vd = new VarData();
        vd.SetType(typeof(Vector2));
        vd.Set(new Vector2(1.5f, -2f));
        // A Vector2 constant survives the JSON round trip unchanged.
        Assert.Equal(new Vector2(1.5f, -2f), XJson.ToObject<VarData>(XJson.ToJson(vd)).Get(false));
        vd = new VarData();
        // Set without SetType still stores and returns the enum value.
        vd.Set(KeyCode.Space);
        Assert.Equal(KeyCode.Space, vd.Get(false));

        FunctionData sum = Function("R", "ConditionFunction", "ArithmeticOperation_Integer");
        sum.varDataArray[0].Set(2);
        sum.varDataArray[2].Set(3);
        vd = new VarData();
        vd.SetType(typeof(int));
        vd.Set(sum);
        Assert.True(vd.IsFunction());
        // After the round trip, Get(false) runs the return function and gives 2 + 3 = 5 instead of
        // the function data.
        Assert.Equal(5, XJson.ToObject<VarData>(XJson.ToJson(vd)).Get(false));
    }

    [Fact]
    public void VarData_Set_OpensValuePanelAndCallsBack()
    {
        Start();
        VarData vd = new VarData();
        vd.SetType(typeof(float));
        // Set() with no value opens the value panel; the callback set after it still runs when Yes
        // is clicked.
        vd.Set();
        bool called = false;
        vd.SetCallback(() => called = true);
        UI_VarValueSelectPanel panel = UnityEngine.Object.FindObjectOfType<UI_VarValueSelectPanel>();
        panel.valueIF.text = "2.5";
        panel.OnClickYes();
        // The typed text 2.5 is parsed into the float.
        Assert.Equal(2.5f, vd.Get(false));
        Assert.True(called);
    }
}
