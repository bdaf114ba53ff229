using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

/// <summary>
/// 核心：物体创建、计时器、JSON、解压、输入、信息标记
/// </summary>
public class CoreTests
{
    class TestUnzipCallback : ZipTool.UnzipCallback
    {
        public int count;
        public bool finished;
        public override void OnPostUnzip(ZipEntry _entry) { count++; }
        public override void OnFinished(bool _result) { finished = _result; }
    }

    [Fact]
    public void CreateUI_ConfirmedIsAWorkingConfirmDialog()
    {
        GameTest.Start();
        bool ok = false;
        UI_Confirmed c = UI_Confirmed.Create("再次挑战？", "确定要再次挑战吗？", () => ok = true);
        StandIn.RunFrame();

        Assert.NotNull(c.transform.parent.GetComponent<Canvas>());
        Assert.Equal("再次挑战？", c.label.text);
        Assert.Equal("确定要再次挑战吗？", c.text.text);
        Assert.Equal(1, UI_Panel.GetPanelCount());

        c.OnClickOKButton();
        StandIn.RunFrames(2);
        Assert.True(ok);
        Assert.True(c == null);
        Assert.Equal(0, UI_Panel.GetPanelCount());
    }

    [Fact]
    public void Timer_RunsAfterItsTimeAndDelayFrameOnTheNextFrame()
    {
        GameTest.Start();
        int timeRuns = 0, frameRuns = 0;
        Timer.Create(() => timeRuns++, 0.1f);
        Timer.Create_DelayFrame(() => frameRuns++);

        StandIn.RunFrame();
        Assert.Equal(1, frameRuns);
        StandIn.RunFrames(3);
        Assert.Equal(0, timeRuns);
        StandIn.RunFrames(2);
        Assert.Equal(1, timeRuns);
        StandIn.RunFrames(10);
        Assert.Equal(1, timeRuns);
        Assert.Equal(1, frameRuns);
    }

    [Fact]
    public void Timer_RunNumberAndPause()
    {
        GameTest.Start();
        int runs = 0;
        Timer t = Timer.Create(() => runs++, 0.02f);
        t.runNumber = 2;
        t.Pause();
        StandIn.RunFrames(5);
        Assert.Equal(0, runs);
        t.UnPause();
        StandIn.RunFrames(10);
        Assert.Equal(2, runs);
        Assert.True(t == null);
    }

    [Fact]
    public void XJson_RoundTripsAJsonTI()
    {
        GameTest.Start();
        JsonTI j = new JsonTI();
        j.type = "<SAVE>";
        j.content = "内容";
        j.id = 7;
        j.value = 1.5f;
        j.contents = new[] { "a", "b" };

        JsonTI r = XJson.ToObject<JsonTI>(XJson.ToJson(j, true));
        Assert.Equal("<SAVE>", r.type);
        Assert.Equal("内容", r.content);
        Assert.Equal(7, r.id);
        Assert.Equal(1.5f, r.value);
        Assert.Equal(new[] { "a", "b" }, r.contents);
    }

    [Fact]
    public void ZipTool_UnzipsIntoAFolder()
    {
        string path = GameTest.Start();
        MemoryStream ms = new MemoryStream();
        using (ZipOutputStream zos = new ZipOutputStream(ms))
        {
            zos.PutNextEntry(new ZipEntry("AG_World/GameInfoData.json"));
            byte[] b = System.Text.Encoding.UTF8.GetBytes("{\"name\":\"世界\"}");
            zos.Write(b, 0, b.Length);
            zos.CloseEntry();
        }

        TestUnzipCallback cb = new TestUnzipCallback();
        string outPath = Path.Combine(path, "GameFile");
        Assert.True(ZipTool.UnzipFile(ms.ToArray(), outPath, null, cb));
        Assert.Equal("{\"name\":\"世界\"}", File.ReadAllText(Path.Combine(outPath, "AG_World", "GameInfoData.json")));
        Assert.Equal(1, cb.count);
        Assert.True(cb.finished);
    }

    [Fact]
    public void XInput_SeesAKeyPressedThroughTheStandIn()
    {
        GameTest.Start();
        StandIn.PressKey(KeyCode.J);
        StandIn.RunFrame();
        Assert.True(XInput.IsPressKey(KeyCode.J));
        Assert.True(XInput.IsPressKey("J", 1));
        StandIn.RunFrame();
        Assert.False(XInput.IsPressKey(KeyCode.J));
        Assert.True(XInput.IsPressKey(KeyCode.J, 1));

        XInput.CloseControlInput();
        Assert.False(XInput.IsPressKey_Control(KeyCode.J, 1));
        XInput.OpenControlInput();
        Assert.True(XInput.IsPressKey_Control(KeyCode.J, 1));

        StandIn.ReleaseKey(KeyCode.J);
        StandIn.RunFrame();
        Assert.True(XInput.IsPressKey(KeyCode.J, 2));
    }

    [Fact]
    public void Tool_GetInfoAttributeGivesTheNameOfAControlKey()
    {
        GameTest.Start();
        Assert.Equal("跳跃", Tool.GetInfoAttribute(ControlKey.Jump, ControlKey.Jump.ToString()).Name);
        Assert.Equal("交互", Tool.GetInfoAttribute(typeof(ControlKey), "Interaction").Name);
        Assert.Null(Tool.GetInfoAttribute(typeof(ControlKey), "NoSuchKey"));
        //控制键的值是按键组中键位的序号
        Assert.Equal(KeyCode.J, KeyManager.GetInstance().list[0].kcaArray[(int)ControlKey.Jump].keyCode[0]);
    }

    [Fact]
    public void TextData_ReplacesTagsOnlyInAtTexts()
    {
        GameTest.Start();
        Assert.Equal("<Death>", TextData.GetText("<Death>"));
        Assert.Equal("按 [O] 键交互", TextData.GetText("@<InteractionHelp>"));
        Assert.Equal("<color=red>x</color> <NoEntry>", TextData.GetText("@<color=red>x</color> <NoEntry>"));
    }

    [Fact]
    public void XTween_UIScaleEndRaisesRunEnd()
    {
        GameTest.Start();
        GameObject go = StandIn.BuildObject("Panel", typeof(RectTransform));
        bool end = false;
        XTween xt = XTween.CreateUIScale_End(go, 0.1f);
        xt.E_OnRunEnd += x => end = true;
        StandIn.RunFrames(3);
        Assert.False(end);
        StandIn.RunFrames(3);
        Assert.True(end);
        Assert.Equal(0f, go.transform.localScale.x, 3);
    }
}
