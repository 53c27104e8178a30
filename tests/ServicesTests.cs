using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Cloud save and load, sign-in, leaderboard and Facebook, analytics.
// The services' stand-ins write what they are told to the log: each test reads the console.
public class ServicesTests : IDisposable
{
    // The backup server stand-in, in this process on a free loopback port, started once.
    static readonly Lazy<int> backupPort = new Lazy<int>(() =>
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = BackupServer.Program.Start(port);
        new Thread(() => BackupServer.Program.Serve(listener)) { IsBackground = true }.Start();
        return port;
    });

    readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();

    public ServicesTests()
    {
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Environment.SetEnvironmentVariable("TOWERBREAKER_PLAYER_ID", null);
    }

    // TOWERBREAKER_PLAYER_ID "none": the player turns the sign-in down.
    static void SignInAs(string playerId)
    {
        Environment.SetEnvironmentVariable("TOWERBREAKER_HOSTS", "backup-server.example=127.0.0.1:" + backupPort.Value);
        Environment.SetEnvironmentVariable("TOWERBREAKER_PLAYER_ID", playerId);
    }

    static string Popup()
    {
        Assert.NotNull(Game.Find("panel_Popup"));
        return Game.Find("text_Popup").GetComponent<Text>().text;
    }

    // A checkpoint at floor 20 with a sword strong enough to clear it.
    static void StrongAt20()
    {
        Game.Veteran(20);
        ObscuredPrefs.SetString("WeaponSaveData", "0/0/0/0/0/0/W/1/1000/1000/1000/0.01/0.01/0.01/0/0/0/-1|");
    }

    // Attacks whenever the front enemy is in reach, as a player tapping Attack would.
    static bool AttackUntil(Func<bool> condition, float seconds)
    {
        Engine.Run(1.5f);
        return Game.RunUntil(() =>
        {
            if (Engine.frameCount % 6 == 0) Game.Tap("button_Attack");
            return condition();
        }, seconds);
    }

    [Fact]
    public void CloudSaveThenLoadOnAFreshSaveBringsEveryKeyBackAndAStoppedServerShowsNotConnected()
    {
        SignInAs("backup-" + Guid.NewGuid().ToString("N"));
        Game.Load(() =>
        {
            Game.Veteran(45);
            ObscuredPrefs.SetInt("Skull", 1234);
            ObscuredPrefs.SetInt("Talent3", 2);
            ObscuredPrefs.SetBool("PvP_Reward_300", true);
        });
        string saved = SaveLoadManager.instance.GetSaveData();
        Game.Tap("button_Main_Option");
        Game.Tap("button_CloudSave");
        string savedAt = Popup();
        Game.Tap("button_PopupOk");
        Game.Tap("button_CloudSaveTime");
        Assert.Equal(savedAt, Popup());

        Game.Load(() => Game.Veteran(0));
        Assert.Equal(0, ObscuredPrefs.GetInt("Skull", 0));
        Game.Tap("button_Main_Option");
        Game.Tap("button_CloudLoad");
        Engine.Run(2f);

        Assert.Equal(saved, SaveLoadManager.instance.GetSaveData());
        Assert.Equal(1234, GameManager.instance.skullCount);
        Assert.True(ObscuredPrefs.GetBool("PvP_Reward_300"));
        Game.Tap("button_Main_Option");
        Game.Tap("button_CloudLoadTime");
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", Popup());

        Game.Tap("button_PopupOk");
        Environment.SetEnvironmentVariable("TOWERBREAKER_HOSTS", "backup-server.example=127.0.0.1:1");   // nothing listens there
        Game.Tap("button_CloudSave");
        Assert.Equal("No internet connection.", Popup());
    }

    [Fact]
    public void ABackupCutShortLoadsWhatItHoldsAndReloadsMain()
    {
        string id = "backup-" + Guid.NewGuid().ToString("N");
        SignInAs(id);
        Game.Load(() => { Game.Veteran(45); ObscuredPrefs.SetInt("Skull", 1234); });
        string[] values = SaveLoadManager.instance.GetSaveData().Split('#');
        string cut = string.Join("#", values, 0, values.Length - 3) + "#";   // the backup lost its last two values
        using (HttpClient client = new HttpClient())
        {
            client.PostAsync("http://127.0.0.1:" + backupPort.Value + "/backup/" + id + "/",
                new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("content", cut) })).Result.EnsureSuccessStatusCode();
        }

        Game.Load(() => Game.Veteran(0));
        Game.Tap("button_Main_Option");
        Game.Tap("button_CloudLoad");
        Engine.Run(2f);

        Assert.Null(Game.Find("panel_Option"));
        Assert.Equal("1234", Game.Find("text_SkullCount").GetComponent<Text>().text);
    }

    [Fact]
    public void WithoutSignInCloudSaveAsksToSignInAndTheLeaderboardShowsNothing()
    {
        SignInAs("none");
        Game.Load(() => { Game.Veteran(45); ObscuredPrefs.SetInt("PvPScore", 700); });
        Game.Tap("button_Main_Option");
        Game.Tap("button_CloudSave");
        Assert.Equal("Please sign in to Google Play Games first.", Popup());
        Game.Tap("button_PopupOk");
        Game.Tap("button_CloudLoad");
        Assert.Equal("Please sign in to Google Play Games first.", Popup());
        Assert.DoesNotContain("/backup/", log.ToString());

        Game.Tap("button_PopupOk");
        Game.Tap("button_Resume");
        Game.Tap("button_Main_PvP");
        Engine.Run(1f);
        Game.Tap("button_Leaderboard");
        Assert.Equal(2, ShopHelper.Count(log.ToString(), "Sign-in declined"));   // the tap asks to sign in again
        Assert.DoesNotContain("Leaderboard YOUR_PVP_LEADERBOARD_ID", log.ToString());
    }

    [Fact]
    public void BootSignsInReportsThePvPScoreAndTheLeaderboardButtonShowsIt()
    {
        SignInAs("signed-in-player");
        Game.Load(() => { Game.Veteran(45); ObscuredPrefs.SetInt("PvPScore", 1234); });
        Assert.Contains("FB.ActivateApp()\n", log.ToString());
        Assert.Contains("Signed in as signed-in-player", log.ToString());

        Game.Tap("button_Main_PvP");
        Engine.Run(1f);
        Game.Tap("button_Leaderboard");
        Assert.Contains("Leaderboard YOUR_PVP_LEADERBOARD_ID: signed-in-player 1234", log.ToString());
    }

    [Fact]
    public void ClearingATenthFloorSendsTheStageClearToAnalytics()
    {
        Game.Load(StrongAt20);
        GameManager.instance.Continue();

        Assert.True(AttackUntil(() => GameManager.instance.floorCount == 21, 60f));
        Assert.Contains("GoogleAnalyticsV3.LogEvent(Game, _Stage, _Clear1_021, 1)", log.ToString());
        Assert.Contains("AppsFlyer.trackRichEvent(TowerBreaker_Stage_Clear1_021, {})", log.ToString());
        Assert.Equal(20, ObscuredPrefs.GetInt("SendFloorClear", 0));
    }

    [Fact]
    public void AStageClearAlreadySentIsNotSentAgain()
    {
        Game.Load(() => { StrongAt20(); ObscuredPrefs.SetInt("SendFloorClear", 20); });
        GameManager.instance.Continue();

        Assert.True(AttackUntil(() => GameManager.instance.floorCount == 21, 60f));
        Assert.DoesNotContain("_Stage", log.ToString());
        Assert.DoesNotContain("Stage_Clear", log.ToString());
    }
}
