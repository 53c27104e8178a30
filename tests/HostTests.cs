using System;
using System.IO;
using UnityEngine;
using Xunit;

// The host: boots Main, takes a player's commands (taps, typing, the back key, time) and prints the screen.
public class HostTests
{
    [Fact]
    public void TheHostTypesTapsAndSaysWhatACoverTakes()
    {
        string data = Path.Combine(Path.GetTempPath(), "towerbreaker-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset(data);
        Game.Veteran();                                              // the save the host boots from
        Environment.SetEnvironmentVariable("TOWERBREAKER_DATA", data);
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        StringWriter screen = new StringWriter();
        try
        {
            Console.SetIn(new StringReader("show\ntype input_Floor 111\ntap button_Debug_GameStart\nwait 2\nshow\ntap button_pause\ntap button_Attack\n"));
            Console.SetOut(screen);
            Assert.Equal(0, Program.Main(new string[0]));
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            Environment.SetEnvironmentVariable("TOWERBREAKER_DATA", null);
        }

        string text = screen.ToString();
        int run = text.IndexOf("> type input_Floor 111");
        Assert.Contains("button_Main_World: World", text.Substring(0, run));
        Assert.Contains("text_InGameFloorCount: 111F / 111F", text.Substring(run));
        Assert.Contains("> tap button_Attack\n  button_Attack is covered by panel_Option", text);
    }
}
