using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Round hazards and in-game effects, each run through the host as a player runs it, on devices
/// whose player has reached the level (with premium for the later constellations).
/// </summary>
public class HazardTests
{
    static string[] Start(int level) => new[] { "press ifcMainMenu.Campaign", "wait 5", "click level " + level, "wait 2", "press PopupPreLevel/Play" };

    [Fact]
    public void TappedSkullLosesTheLevelWithTheSkullText()
    {
        string o = Player.Run(Player.Progress(4, true), Start(5).Concat(new[] { "wait 1", "screen", "click Game/Player1/cell_0_2", "wait 1", "screen",
            "wait 5", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.EndsWith("[Grid Player1]\n  ...\n  ...\n  S..\n", s[0]);
        Assert.StartsWith("[Ingame] YOU TOUCHED A SKULL! |", s[1]);
        Assert.Equal("[PopupResult] LEVEL 5 | - | BEST | - | AVERAGE | 00:30 | BACK TO MAP | SHARE\n", s[2]);
        Assert.Contains("FinishedCampaign level=l05 won=False rounds=0", o);
    }

    [Fact]
    public void BombSolvedInTimeGoesOnOneLeftToZeroLoses()
    {
        string o = Player.Run(Player.Progress(5, true), Player.Solve(Start(6).Concat(new[] { "wait 1", "screen" }), "v", () => Player.Progress(5, true))
            .Concat(new[] { "wait 15", "screen", "wait 6", "screen" }));
        string[] s = HostRun.Screens(o);
        Assert.StartsWith("[Ingame] 00:01 | 1/2\n[Bomb(Clone)] 14\n", s[0]);
        Assert.EndsWith("[Grid Player1]\n  ...\n  ...\n  .B.\n", s[0]);
        Assert.StartsWith("[Ingame] 00:17 | 2/2\n[Bomb(Clone)] 5\n", s[1]);   // past the first bomb's 15 s: the second round's
        Assert.StartsWith("[Ingame] GAME OVER | 00:22 | 2/2\n[Bomb(Clone)] 0\n", s[2]);
        Assert.Contains("FinishedCampaign level=l06 won=False rounds=1", o);
    }

    [Fact]
    public void LaserClearsTheCellsUnderItsBeam()
    {
        string[] s = HostRun.Screens(Player.Run(Player.Progress(8, true), Start(9).Concat(new[] { "0_0", "1_0", "2_0", "0_1", "1_1", "2_1" }
            .Select(c => "click Game/Player1/cell_" + c)).Concat(new[] { "screen", "wait 1.3", "screen" })));
        Assert.Contains("[Grid Player1]\n  111\n  111\n  ...\n[Waves] 6\n", s[0]);   // a wave on each tapped cell
        Assert.EndsWith("[Grid Player1]\n  ..1\n  ..1\n  ...\n", s[1]);   // the beam swept the first two columns
    }

    /// <summary>
    /// The quake's frame and shake move objects, which the host's screens don't print: on the scene in this process.
    /// </summary>
    [Fact]
    public void QuakeFramesAndShakesTheGrid()
    {
        Scene.Start(Player.Progress(10, true));
        Player.Here(Start(11).Append("wait 3.5").ToArray());
        CubiInstance cell = Game2.instance.reflex_quad[0].instances[0];
        Assert.NotEqual(Vector3.zero, DrawingInstance.shakeOffset);
        Assert.NotEqual(cell.Position().pos, cell.transform.position);
        Assert.NotEqual(new Vector3(-20, -20, 0), FXQuakeWave.instance.transform.position);
        Assert.Equal(4, FXQuakeWave.instance.transform.childCount);
        Player.Here("wait 1.5");
        Assert.Equal(Vector3.zero, DrawingInstance.shakeOffset);
        Assert.Equal(cell.Position().pos, cell.transform.position);
        Assert.Equal(new Vector3(-20, -20, 0), FXQuakeWave.instance.transform.position);
    }

    [Fact]
    public void TipShowsOnAWrongCellAndGoesWithTheRound()
    {
        string[] s = HostRun.Screens(Player.Run(Player.Progress(1), Start(2).Concat(new[] { "wait 5.5", "screen", "click Game/Player1/cell_0_0", "screen" })));
        Assert.EndsWith("[Grid Model]\n  ..\n  1.\n[Grid Player1]\n  ..\n  ..\n[Tip] cell_0_0\n", s[0]);   // the mirror's 1
        Assert.StartsWith("[Ingame] 00:05 | 2/2\n", s[1]);
        Assert.DoesNotContain("[Tip]", s[1]);
    }

    /// <summary>
    /// The colour help's numbers are drawn on the cells, which the host's screens don't print: on the scene in this process.
    /// </summary>
    [Fact]
    public void ColourHelpTogglesTheCellsNumbers()
    {
        Scene.Start(Player.Progress(2, true));
        Player.Here(Start(3).Concat(new[] { "wait 1", "click Game/Player1/cell_0_0", "click Game/Player1/cell_0_0", "click Game/Player1/cell_1_0",
            "press PauseButton", "press Pause/ColorHelp" }).ToArray());
        string Numbers(DrawingInstance d) => string.Concat(d.instances.Select(c => c.label.text == "" ? "." : c.label.text));
        Assert.Equal(".12221112", Numbers(Game2.instance.model_quad));
        Assert.Equal("21.......", Numbers(Game2.instance.reflex_quad[0]));
        Assert.True(Options.colorHelp.content);
        Player.Here("press Pause/ColorHelp");
        Assert.Equal(".........", Numbers(Game2.instance.model_quad));
        Assert.Equal(".........", Numbers(Game2.instance.reflex_quad[0]));
    }
}
