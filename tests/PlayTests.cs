using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A player's commands that solve rounds (a level's model is a seeded fill, the same each time), and devices.
/// </summary>
static class Player
{
    /// <summary>
    /// Clicks that make a player's grid the mirror of the last model printed, across a horizontal ('h') or vertical ('v') axis.
    /// </summary>
    public static IEnumerable<string> Mirror(string output, char axis, int player = 1)
    {
        string[] rows = output.Substring(output.LastIndexOf("[Grid Model]\n") + 13).Split('\n')
            .TakeWhile(r => r.StartsWith("  ")).Select(r => r.Trim()).ToArray();
        int h = rows.Length, w = rows[0].Length;
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                // the cell's colour, as many taps as its number
                char c = axis == 'h' ? rows[h - 1 - y][x] : rows[y][w - 1 - x];
                for (int k = '1'; k <= c; k++) yield return $"click Game/Player{player}/cell_{x}_{y}";
            }
    }

    /// <summary>
    /// The commands then, for each round ("v h2": its axis, then its player when not 1), a wait and the clicks that
    /// solve it, read from a run of the commands so far on a new device (from <paramref name="device"/>).
    /// </summary>
    public static List<string> Solve(IEnumerable<string> cmds, string rounds, Func<string> device = null, string wait = "wait 1")
    {
        var c = cmds.ToList();
        foreach (string r in rounds.Split(' '))
        {
            c.Add(wait);
            c.AddRange(Mirror(Run((device ?? Device.NewPrefsDir)(), c.Append("screen")), r[0], r.Length > 1 ? r[1] - '0' : 1));
        }
        return c;
    }

    /// <summary>
    /// Starts the host on the device, waits out the logo and runs the commands.
    /// </summary>
    public static string Run(string dir, IEnumerable<string> cmds) => HostRun.Run(dir, cmds.Prepend("wait 2.5").ToArray());

    /// <summary>
    /// A device whose progress has the first <paramref name="won"/> levels won (no records), with premium when asked.
    /// </summary>
    public static string Progress(int won, bool premium = false)
    {
        string dir = Device.NewPrefsDir();
        Device.Start(dir);
        SaveCentral.SetInt("level", won - 1);
        Purchases.premium.SetValue(premium);
        return dir;
    }

    /// <summary>
    /// From a level's win or loss: its result, then back to the zone map.
    /// </summary>
    public static readonly string[] Back = { "wait 5", "press PopupResult/Back", "wait 1" };
    static readonly Dictionary<int, List<string>> levels = new Dictionary<int, List<string>>();

    /// <summary>
    /// From the start on a new device: the zone map, then levels 1 to n (at most 4) won, the last one's result to come.
    /// </summary>
    public static List<string> Won(int n) =>
        new[] { "press ifcMainMenu.Campaign", "wait 5" }.Concat(Enumerable.Range(1, n).SelectMany(k => (k > 1 ? Back : new string[0]).Concat(Level(k)))).ToList();

    /// <summary>
    /// From the zone map: level n started and won (its last round solved; level 4, a time attack, by its time).
    /// </summary>
    public static List<string> Level(int n)
    {
        if (!levels.ContainsKey(n))
        {
            List<string> before = n == 1 ? Won(0) : Won(n - 1).Concat(Back).ToList();
            var start = new List<string> { "click level " + n, "wait 2" };
            if (n > 1) start.Add("press PopupPreLevel/Play");
            if (n == 3) start.Add("press Premium/Main/Video");   // its video toll
            List<string> c = Solve(before.Concat(start), new[] { "v", "h v", "v h", "v" }[n - 1]);
            if (n == 4) c.Add("wait 30");
            levels[n] = c.Skip(before.Count).ToList();
        }
        return levels[n];
    }

    /// <summary>
    /// Runs the host's commands on the scene built in this process (Scene.Start), for what its screens can't show.
    /// </summary>
    public static string Here(params string[] cmds)
    {
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { foreach (string c in cmds) Program.Run(c.Split(' '), c); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }
}

/// <summary>
/// Playing a campaign level, each run through the host as a player runs it.
/// </summary>
public class PlayTests
{
    [Fact]
    public void FirstLevelWonKeepsItsRecordAndTheZonesLastLevelMovesTheMap()
    {
        string dir = Device.NewPrefsDir();
        string[] s = HostRun.Screens(Player.Run(dir, Player.Won(1).Concat(new[] { "frames 30", "screen", "wait 4", "screen",
            "press PopupResult/Back", "wait 1", "screen" })));
        Assert.StartsWith("[Ingame] PERFECT! | ", s[0]);   // three stars
        Assert.Contains("[Grid Player1]\n  11\n  1.\n", s[0]);
        Assert.Contains("[PopupResult] LEVEL 1 | 1 | BEST | 1 | AVERAGE | 1 | BACK TO MAP | SHARE\n", s[1]);
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:next 3:locked 4:locked\n", s[2]);
        // The result's stars are images, which the host's screens don't print: the same play on the scene in this process.
        Scene.Start();
        Player.Here(Player.Won(1).Append("wait 5").ToArray());
        Assert.All(Interface.instance.popupResult.stars, x => Assert.True(x.activeSelf));

        string o = Player.Run(dir, new[] { "press ifcMainMenu.Campaign", "wait 5", "screen" }.Concat(Player.Level(2)).Concat(Player.Back)
            .Concat(Player.Level(3)).Concat(Player.Back).Concat(Player.Level(4)).Concat(Player.Back).Concat(new[] { "screen", "wait 5", "screen" }));
        s = HostRun.Screens(o);
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:next 3:locked 4:locked\n", s[0]);
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:open*3 3:open*3 4:open*1\n", s[1]);
        Assert.StartsWith("[Zones] TAURUS #e67e22 | levels 5:next", s[2]);   // two gold stars: Taurus is open
        Assert.DoesNotContain("[PremiumLabel]", s[2]);
        Assert.Equal(2, o.Split("Supersonic: showInterstitial").Length);   // one ad in three results without premium
    }

    [Fact]
    public void TimeAttackLevelLostWhenItsTimeRunsOutWithNoRound()
    {
        string o = Player.Run(Device.NewPrefsDir(), Player.Won(3).Concat(Player.Back).Concat(new[] { "click level 4", "wait 2",
            "press PopupPreLevel/Play", "wait 31", "screen", "wait 5", "screen", "press PopupResult/Back", "wait 5", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.StartsWith("[Ingame] GAME OVER | 00:00 | 0\n", s[0]);
        Assert.Equal("[PopupResult] LEVEL 4 | 0 | BEST | - | AVERAGE | 3.5 | BACK TO MAP | SHARE\n", s[1]);   // no rate helper
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:open*3 3:open*3 4:next\n", s[2]);             // nothing unlocked
        Assert.Contains("FinishedCampaign level=l04 won=False rounds=0", o);
    }

    [Fact]
    public void LaterLevelsWaitOnThePreLevelPopupAndTheVideoToll()
    {
        string o = Player.Run(Device.NewPrefsDir(), Player.Won(1).Concat(Player.Back).Concat(new[] { "click level 2", "wait 2", "screen",
            "press PopupPreLevel/Back", "wait 2", "screen" }).Concat(Player.Level(2)).Concat(Player.Back).Concat(new[] { "click level 3", "wait 2",
            "press PopupPreLevel/Play", "wait 1", "screen", "press Premium/Main/Video", "wait 1", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.StartsWith("[PopupPreLevel] ARIES | LEVEL 2 | BEST | - | PLAY | BACK\n[Ingame] 00:00 | 1/2\n", s[0]);
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:next 3:locked 4:locked\n", s[1]);
        Assert.Single(o.Split("\n"), l => l.StartsWith("Analytics: StartGame level=l02"));   // Back counted no try
        Assert.Contains("FinishedCampaign level=l02 won=True rounds=2", o);                   // Play started it
        Assert.StartsWith("[Premium] PREMIUM | Unlock every constellation for 0,99 € | Watch a video to play this level\n[Ingame] 00:00 | 1/2\n", s[2]);
        Assert.Contains("Supersonic: showRewardedVideo\nAnalytics: StartGame level=l03 tries=1\n", o);
        Assert.Single(o.Split("StartGame level=l03").Skip(1));   // the level starts once
        Assert.StartsWith("[Ingame] 00:01 | 1/2\n[Grid Model]\n  .12\n", s[3]);
        // The ad's state and the volumes aren't printed: the toll on the scene in this process, then two seconds of frames.
        Scene.Start(Player.Progress(2));
        Player.Here("press ifcMainMenu.Campaign", "wait 5", "click level 3", "wait 2", "press PopupPreLevel/Play", "press Premium/Main/Video", "wait 2");
        Assert.False(Publi_IronSource.instance.onVideo);
        Assert.Equal(1f, MelvovexAudio.musicVolume);            // the music faded back in
        Assert.Equal(1f, MelvovexAudio.sfxVolume);
    }

    [Fact]
    public void SolvedRoundWavesItsCellsAndOnlyATapOffTheTargetIsAnError()
    {
        List<string> play = new[] { "press ifcMainMenu.Campaign", "wait 5" }.Concat(Player.Level(3)).ToList();
        play.Insert(play.LastIndexOf("wait 1"), "screen");   // at the first round's solving tap
        string o = Player.Run(Player.Progress(2), play);
        Assert.StartsWith("[Ingame] 00:01 | 2/2\n", HostRun.Screens(o)[0]);
        Assert.EndsWith("[Waves] 28\n", HostRun.Screens(o)[0]);   // the 12 taps' own, and one on each of the 8 filled cells of the model and of the grid
        Assert.Matches("FinishedCampaign level=l03 won=True rounds=2 .* errors=0 ", o);   // taps through colour 1 to 2 are no errors
        int tap = play.FindIndex(c => c.StartsWith("click Game/Player1/"));
        play.InsertRange(tap, Enumerable.Repeat(play[tap], 3));   // a tap past the target colour and round back to it
        Assert.Matches("FinishedCampaign level=l03 won=True rounds=2 .* errors=1 ", Player.Run(Player.Progress(2), play));
    }

    [Fact]
    public void PausePanelTogglesOptionsResumesAndLeaves()
    {
        string[] s = HostRun.Screens(Player.Run(Device.NewPrefsDir(), Player.Won(2).Concat(Player.Back).Concat(new[] { "click level 3", "wait 2",
            "press PopupPreLevel/Play", "press Premium/Main/Video", "wait 1", "press PauseButton", "wait 1", "screen", "press Pause/Tips",
            "press Pause/ColorHelp", "wait 1", "screen", "press ResumeButton", "wait 1", "screen", "key Escape", "wait 1", "screen", "key Escape",
            "wait 1", "screen", "press PauseButton", "press Pause/Back", "wait 2", "press Interface.GoOptions", "wait 2", "screen" })));
        Assert.StartsWith("[Ingame] 00:01 | 1/2\n[Pause] ARIES #e74c3c | LEVEL 3 | BACK TO MAP | TIPS | (COLOUR HELP)\n", s[0]);
        Assert.StartsWith("[Ingame] 00:01 | 1/2\n[Pause] ARIES #e74c3c | LEVEL 3 | BACK TO MAP | (TIPS) | COLOUR HELP\n", s[1]);  // the clock held
        Assert.StartsWith("[Ingame] 00:02 | 1/2\n[Grid Model]", s[2]);
        Assert.StartsWith("[Ingame] 00:02 | 1/2\n[Pause]", s[3]);
        Assert.StartsWith("[Ingame] 00:03 | 1/2\n[Grid Model]", s[4]);
        Assert.StartsWith("[Zones] ARIES #e74c3c | levels 1:open*3 2:open*3 3:next 4:locked\n", s[5]);
        Assert.Contains("| (Tips: off) | Colour help: on |", s[5]);
    }

    [Fact]
    public void ResultPopupRatesSharesAndGoesBackToTheMap()
    {
        string o = Player.Run(Device.NewPrefsDir(), Player.Won(1).Concat(new[] { "wait 5", "screen", "press RateNova/Nova", "wait 1", "screen",
            "press Rate/Back", "wait 1", "screen", "press ShareNova/Nova", "press PopupResult/Back", "wait 1", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.Equal("[RateNova] RATE US\n[PopupResult] LEVEL 1 | 1 | BEST | 1 | AVERAGE | 1 | BACK TO MAP | SHARE\n", s[0]);
        Assert.StartsWith("[Rate] RATE US | RATE US |", s[1]);
        Assert.DoesNotContain("[PopupResult]", s[1]);
        Assert.Contains("[PopupResult] LEVEL 1 |", s[2]);
        Assert.Contains("OpenURL: " + HShare.shareWeb, o);
        Assert.StartsWith("[Zones] ARIES", s[3]);
    }
}
