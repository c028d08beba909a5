using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Survival and battle, each run through the host as a player runs it.
/// </summary>
public class SurvivalBattleTests
{
    [Fact]
    public void SurvivalScoreOnItsScreenABetterOneIsAKeptRecord()
    {
        // a game of one round solved, and one of two
        List<string> one = Player.Solve(new[] { "press ifcMainMenu.Survival", "press Survival/Play", "wait 1" }, "v"), two = Player.Solve(one, "h");
        string dir = Device.NewPrefsDir();
        string o = Player.Run(dir, two.Concat(new[] { "wait 64", "screen" }).Concat(one.Skip(1)).Concat(new[] { "wait 64", "screen", "key Escape", "screen",
            "press Interface.GoOptions", "wait 2", "press Leaderboard" }));
        string[] s = HostRun.Screens(o);
        Assert.Equal("[Menu] MIRROR | CAMPAIGN | SURVIVAL | BATTLE\n[Survival] SURVIVAL | BEST | 2 | SCORE | 2 | NEW RECORD! | PLAY | BACK\n", s[0]);
        Assert.EndsWith("[Survival] SURVIVAL | BEST | 2 | SCORE | 1 | PLAY | BACK\n", s[1]);
        Assert.Equal("[Menu] MIRROR | CAMPAIGN | SURVIVAL | BATTLE\n", s[2]);
        Assert.Contains("FinishedSurvival score=1 best=2 time=60", o);
        Assert.Contains("Social: ShowLeaderboardUI\n  YOUR_LEADERBOARD_ID: 2\n", o);   // the best score, reported
        Assert.Contains("[Survival] SURVIVAL | BEST | 2 | PLAY | BACK\n", Player.Run(dir, new[] { "press ifcMainMenu.Survival", "screen" }));
    }

    [Fact]
    public void BattleFirstToSolveWinsThePointAndTheWinnerAStar()
    {
        var c = new List<string> { "press ifcMainMenu.Battle", "wait 2.5" };
        string first = Player.Run(Device.NewPrefsDir(), c.Append("screen"));
        c.AddRange(Player.Mirror(first, 'v').SkipLast(1));   // player 1 all but one tap,
        c.AddRange(Player.Mirror(first, 'v', 2));            // player 2 solves first
        c.Add("screen");
        c = Player.Solve(c, "v h v", wait: "wait 1.5");    // then player 1 wins three rounds
        string o = Player.Run(Device.NewPrefsDir(), c.Concat(new[] { "wait 2", "screen", "press BattleResult/Retry", "wait 2", "key Escape", "wait 2", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.StartsWith("[Ingame] 00:01 | 0 - 1\n", s[0]);
        Assert.Equal("[BattleResult] YOU WIN | 3 | YOU LOSE | 1 | PLAY | BACK\n", s[1]);
        Assert.Equal("[Menu] MIRROR | CAMPAIGN | SURVIVAL | BATTLE\n", s[2]);   // Escape left the retried battle without a result
        Assert.Single(o.Split("\n"), l => l.StartsWith("Analytics: FinishedBattle"));

        // The result's stars are images, which the host's screens don't print: the same play on the scene in this process.
        Scene.Start();
        PopupBattleResult result = Interface.instance.popupBattleResult;
        Player.Here(c.Append("wait 2").ToArray());
        Assert.Equal(1, result.stars1.Count(x => x.activeSelf));
        Player.Here(c.Skip(1).Prepend("press BattleResult/Retry").Append("wait 2").ToArray());
        Assert.Equal(new[] { 2, 0 }, new[] { result.stars1, result.stars2 }.Select(l => l.Count(x => x.activeSelf)));
        Player.Here("press BattleResult/Back", "wait 2");
        Assert.Equal(0, result.stars1.Count(x => x.activeSelf));
        Assert.StartsWith("[Menu]", HostRun.Screens(Player.Here("screen"))[0]);
    }
}
