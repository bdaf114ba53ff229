/*
 * Tests the confirm dialog, the Timer class and TextData's tag replacement. Each test calls the
 * GameTest Start() first. It then moves the StandIn frame loop with RunFrame or RunFrames, so
 * anything that happens across frames has happened before the asserts.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 核心：确认框、计时器、文本标记
/// </summary>
public class CoreTests : GameTest
{
    [Fact]
    public void CreateUI_ConfirmedIsAWorkingConfirmDialog()
    {
        Start();
        bool ok = false;
        UI_Confirmed c = UI_Confirmed.Create("再次挑战？", "确定要再次挑战吗？", () => ok = true);
        StandIn.RunFrame();

        // The dialog sits under an object that has a Canvas, and while it is open it counts as
        // exactly one UI_Panel.
        Assert.NotNull(c.transform.parent.GetComponent<Canvas>());
        Assert.Equal("再次挑战？", c.label.text);
        Assert.Equal("确定要再次挑战吗？", c.text.text);
        Assert.Equal(1, UI_Panel.GetPanelCount());

        // Two frames after OK, three things are true: the callback has run, the dialog object is
        // gone (c == null), and no panel is counted.
        c.OnClickOKButton();
        StandIn.RunFrames(2);
        Assert.True(ok);
        Assert.True(c == null);
        Assert.Equal(0, UI_Panel.GetPanelCount());
    }

    [Fact]
    public void Timer_RunsAfterItsTimeAndDelayFrameOnTheNextFrame()
    {
        Start();
        int timeRuns = 0, frameRuns = 0;
        Timer.Create(() => timeRuns++, 0.1f);
        Timer.Create_DelayFrame(() => frameRuns++);

        StandIn.RunFrame();
        Assert.Equal(1, frameRuns);
        StandIn.RunFrames(3);
        Assert.Equal(0, timeRuns);
        StandIn.RunFrames(2);
        Assert.Equal(1, timeRuns);
        // Ten more frames change neither count, so both timers fire once and do not repeat.
        StandIn.RunFrames(10);
        Assert.Equal(1, timeRuns);
        Assert.Equal(1, frameRuns);
    }

    [Fact]
    public void Timer_RunNumberAndPause()
    {
        Start();
        int runs = 0;
        Timer t = Timer.Create(() => runs++, 0.02f);
        // runNumber is set to 2 and the timer is paused at once. Five frames in pause give no run.
        // After UnPause it runs exactly twice and then destroys itself, which is why t == null.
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
    public void TextData_ReplacesTagsOnlyInAtTexts()
    {
        Start();
        // Tags are replaced only in texts that begin with @. Without @, "<Death>" comes back
        // unchanged. With @, the @ is dropped and <InteractionHelp> becomes its text. Markup such
        // as <color> and an unknown tag such as <NoEntry> are left as they are.
        Assert.Equal("<Death>", TextData.GetText("<Death>"));
        Assert.Equal("按 [O] 键交互", TextData.GetText("@<InteractionHelp>"));
        Assert.Equal("<color=red>x</color> <NoEntry>", TextData.GetText("@<color=red>x</color> <NoEntry>"));
    }
}
