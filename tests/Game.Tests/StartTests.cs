/*
 * Starts the host in a new data folder, runs 10 frames and checks the Show output names the
 * MainMenu scene and UI_MainMenu, while any Error or Exception log message fails the test. The
 * handler is removed in finally so later tests do not collect into it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void HostLoadsMainMenuAndRunsFramesWithoutError()
    {
        var errors = new List<string>();
        Application.LogCallback log = (c, s, t) => { if (t == LogType.Error || t == LogType.Exception) errors.Add(c); };
        Application.logMessageReceived += log;
        try
        {
            Program.Start(NewFolder());
            StandIn.RunFrames(10);
            var screen = new StringWriter();
            Program.Show(screen);
            Assert.Contains("scene MainMenu", screen.ToString());
            Assert.Contains("UI_MainMenu", screen.ToString());
            Assert.Empty(errors);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }
}
