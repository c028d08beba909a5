using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The online services, each run end to end: through the host, or in-process on the host's scene
/// where only the test's own call may set the stand-in (an approving store, a registered promo code).
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// Waits out the logo, then opens the campaign's zone map; every host command list here starts
    /// with it.
    /// </summary>
    static readonly string[] Menu = { "wait 2.5", "press ifcMainMenu.Campaign", "wait 5" };
    /// <summary>
    /// Wins level 1, which has no pre-level popup, by three taps, prints its result and goes back
    /// to the map.
    /// </summary>
    static readonly string[] Level1 = { "click level 1", "wait 2", "click Game/Player1/cell_0_0", "click Game/Player1/cell_1_0",
        "click Game/Player1/cell_0_1", "wait 5", "screen", "press PopupResult.Back false", "wait 2" };
    /// <summary>
    /// Plays level 2 from its pre-level popup: one tap, a wait for the next round, then five taps,
    /// then its result and the map.
    /// </summary>
    static readonly string[] Level2 = { "click level 2", "wait 2", "press PopupPreLevel.Play", "wait 1", "click Game/Player1/cell_0_0", "wait 1",
        "click Game/Player1/cell_0_0", "click Game/Player1/cell_2_0", "click Game/Player1/cell_1_1", "click Game/Player1/cell_2_1",
        "click Game/Player1/cell_1_2", "wait 5", "screen", "press PopupResult.Back false", "wait 2" };

    /// <summary>
    /// Flattens the parts: a string[] is spliced in element by element, anything else is cast to a
    /// single string, so Cmds(Menu, "screen") gives Menu's three commands followed by "screen".
    /// </summary>
    static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

    static int FreePort()
    {
        // Port 0 lets the system pick an unused loopback port; the listener is stopped at once so
        // the config server can bind that port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Runs the work with the config server stand-in on a free port (its address given to the work); gives back
    /// the requests it served, one a line.
    /// </summary>
    static string Served(Action<string> work, string folder = null)
    {
        int port = FreePort();
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Console output is captured through a synchronized writer, so writes from other threads
        // during the work are kept whole; the log returned is everything written to this process's
        // console while the server ran.
        Console.SetOut(TextWriter.Synchronized(log));
        HttpListener server = ConfigServer.Serve(folder ?? Path.Combine(AppContext.BaseDirectory, "www"), port);
        try { work("127.0.0.1:" + port); }
        finally { server.Stop(); Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>
    /// Counts only successful answers for exactly that file: "200 /cartesianConfig/ca0?p=…" counts
    /// for "ca0", but a 404 line does not, and neither does a file such as "ca01", because the name
    /// must be followed by "?p=".
    /// </summary>
    static int Count(string log, string file) => log.Split('\n').Count(l => l.StartsWith("200 /cartesianConfig/" + file + "?p="));

    [Fact]
    public void CloudSaveMergesTwoDevicesProgress()
    {
        // The accounts folder is shared through ACCOUNTS_DIR by both devices' runs; HostRun
        // removes that variable otherwise, so no other run sees it.
        string accounts = Device.NewPrefsDir(), a = Device.NewPrefsDir(), b = Device.NewPrefsDir();
        var shared = new[] { ("ACCOUNTS_DIR", accounts) };
        string first = HostRun.RunWith(a, shared, Cmds(Menu, Level1, "wait 181"));   // the next upload comes 180 s on
        Assert.Contains("REGISTER\nREGISTERED\n", first);
        // s[0] is B's map before it plays, s[1] is level 2's result and s[2] is the map after the
        // upload wait.
        string[] s = HostRun.Screens(HostRun.RunWith(b, shared, Cmds(Menu, "screen", Level2, "wait 181", "screen")));
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:next 3:locked 4:locked\n", s[0]);   // A's level, downloaded
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:open*3 2:open*3 3:next 4:locked\n", s[2]);
        // A's third run registers nothing, because its account already exists in the shared
        // folder.
        string again = HostRun.RunWith(a, shared, Cmds(Menu, "screen"));
        Assert.DoesNotContain("REGISTER", again);
        Assert.Equal(s[2], HostRun.Screens(again)[0]);   // B's level merged into A: the same progress
    }

    [Fact]
    public void OnlineConfigIsFetchedOncePerLanguageAndTheGameGoesOnWithoutIt()
    {
        // Each 300-second wait lets the config be asked for again if the game would do so, which
        // the counts below rule out.
        string log = Served(www => HostRun.RunWith(Device.NewPrefsDir(), new[] { ("WWW_REDIRECT", www) },
            "wait 2.5", "wait 300", "press Interface.GoOptions", "wait 2", "press ifcOptions.Language 1", "wait 300"));
        Assert.Equal(1, Count(log, "ca0"));        // once, and not again within the hour
        Assert.Equal(1, Count(log, "average2"));   // parsed: its averageversion1 was read
        Assert.Equal(1, Count(log, "ca1"));        // the new language's own config

        // A config answered with an error page is not taken for one: the game asks again.
        log = Served(www => HostRun.RunWith(Device.NewPrefsDir(), new[] { ("WWW_REDIRECT", www) }, "wait 2.5", "wait 20"), Device.NewPrefsDir());
        // A fresh empty folder is served, so every file is answered 404; more than one 404 for ca0
        // within about 20 seconds shows the request is repeated.
        Assert.True(log.Split('\n').Count(l => l.StartsWith("404 /cartesianConfig/ca0?p=")) > 1);

        // No config server there: the requests fail, the game goes on and tries again.
        var dead = new TcpListener(IPAddress.Loopback, 0);
        dead.Start();
        int tries = 0;
        // The listener accepts each connection and closes it at once, so every request fails; the
        // catch ends the loop when Stop makes AcceptTcpClient throw.
        Task.Run(() => { try { while (true) { dead.AcceptTcpClient().Close(); tries++; } } catch { } });
        try
        {
            string[] s = HostRun.Screens(HostRun.RunWith(Device.NewPrefsDir(), new[] { ("WWW_REDIRECT", "127.0.0.1:" + ((IPEndPoint)dead.LocalEndpoint).Port) },
                Cmds(Menu, "wait 10", "screen")));
            Assert.StartsWith("[Zones] ARIES", s[0]);
        }
        finally { dead.Stop(); }
        // Checked after the run: at least five attempts within its roughly twelve and a half
        // seconds.
        Assert.True(tries >= 5, "tries " + tries);
    }

    [Fact]
    public void AveragesBundledCachedAndReplacedByTheDownloadedVersion()
    {
        string dir = Device.NewPrefsDir();
        // s[0] is level 1's result and s[1] is level 2's; the run's default WWW_REDIRECT reaches
        // no server, so the averages come from the bundle.
        string[] s = HostRun.Screens(HostRun.Run(dir, Cmds(Menu, Level1, Level2)));
        Assert.Contains("| AVERAGE | 00:21 |", s[1]);   // bundled
        // The device has already won level 1, so here s[0] is level 2's result.
        string log = Served(www => s = HostRun.Screens(HostRun.RunWith(dir, new[] { ("WWW_REDIRECT", www) }, Cmds(Menu, Level2))));
        Assert.Contains("| AVERAGE | 00:18 |", s[0]);   // the config's averageversion1, downloaded
        Assert.Equal(1, Count(log, "average2"));
        // A third run on the same device, again with no server reachable, still shows the
        // downloaded value.
        s = HostRun.Screens(HostRun.Run(dir, Cmds(Menu, Level2)));
        Assert.Contains("| AVERAGE | 00:18 |", s[0]);   // cached: no server needed

        // A version the server answers with an error page: the bundled averages stay, and the version is fetched once it is there.
        string www = Directory.CreateDirectory(Path.Combine(Device.NewPrefsDir(), "cartesianConfig")).Parent.FullName;
        // ca0 names average3, which does not exist yet, so that version is answered 404.
        File.WriteAllText(Path.Combine(www, "cartesianConfig", "ca0"), "averageversion1\naverage3\n");
        // A new device, so no averages are cached from before.
        dir = Device.NewPrefsDir();
        Served(w => s = HostRun.Screens(HostRun.RunWith(dir, new[] { ("WWW_REDIRECT", w) }, Cmds(Menu, Level1, Level2))), www);
        Assert.Contains("| AVERAGE | 00:21 |", s[1]);
        // average3 gets average2's contents, so once it is downloaded the 00:18 value shows.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "www", "cartesianConfig", "average2"), Path.Combine(www, "cartesianConfig", "average3"));
        log = Served(w => s = HostRun.Screens(HostRun.RunWith(dir, new[] { ("WWW_REDIRECT", w) }, Cmds(Menu, Level2))), www);
        Assert.Contains("| AVERAGE | 00:18 |", s[0]);
        Assert.Equal(1, Count(log, "average3"));
    }

    static void Press(string path, int frames = 60)
    {
        // Invokes the button's click handler directly, then runs frames (60 by default) so the
        // transitions it starts can finish.
        GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        Scene.Frames(frames);
    }

    static string Logged(Action work)
    {
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Unlike Served, no other thread writes during the work here, so a plain writer is used.
        Console.SetOut(log);
        try { work(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    [Fact]
    public void RankingSignsInWhenNeededReportsBeatenScoresAndAchievements()
    {
        // Cleared so the scene starts signed out; host runs set their own PLAYER_ID, so the host
        // run below is signed in.
        Environment.SetEnvironmentVariable("PLAYER_ID", null);
        Scene.Start();
        // These dictionaries are static and may hold reports from earlier tests.
        PlayGamesPlatform.reportedScores.Clear();
        PlayGamesPlatform.reportedProgress.Clear();
        void Survive(int rounds)   // a survival game: the rounds solved by tapping, then a skull
        {
            Press("Menu/Survival");
            Press("Survival/Play", 120);
            Game2 g = Game2.instance;
            DrawingInstance grid = g.reflex_quad[0];
            while (g.roundsDone < rounds) g.Tap(grid, grid.instances.First(c => !c.original.skull && c.original.rstate != c.original.baseColor));
            g.Tap(grid, grid.instances.First(c => c.original.skull));
            Scene.Frames(600);
            Press("Survival/Back");
        }
        try
        {
            // The host run is signed in, so opening achievements reports progress from level 1
            // alone.
            string o = HostRun.Run(Device.NewPrefsDir(), Cmds(Menu, Level1, "press Interface.GoOptions", "wait 2", "press PlayGamesOpen/Achievements"));
            // zone 1: one level of four done, and with three stars; zone 2: none
            Assert.Contains("\n  YOUR_ACHIEVEMENT_ID_01: 25%\n  YOUR_ACHIEVEMENT_ID_06: 25%\n  YOUR_ACHIEVEMENT_ID_02: 0%\n", o);

            Survive(3);
            Assert.Empty(PlayGamesPlatform.reportedScores);   // not signed in
            Environment.SetEnvironmentVariable("PLAYER_ID", "player-one");
            Press("OptionsButton", 120);
            // Pressing the leaderboard signs in, because PLAYER_ID is now set, and then reports
            // the best survival score.
            o = Logged(() => Press("PlayGamesOpen/Leaderboard"));
            Assert.StartsWith("Social: ShowLeaderboardUI\n", o);
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(3, PlayGamesPlatform.reportedScores.Values.Single());   // beats sub_survival 0
            Assert.Equal(3, SaveCentral.GetInt("sub_survival"));

            PlayGamesPlatform.reportedScores.Clear();
            o = Logged(() => Press("PlayGamesOpen/Achievements"));
            Assert.StartsWith("Social: ShowAchievementsUI\n", o);
            // Three rounds against goals of 10, 20 and 40 give 30%, 15% and 7.5%.
            Assert.Contains("\n  YOUR_ACHIEVEMENT_ID_11: 30%\n  YOUR_ACHIEVEMENT_ID_12: 15%\n  YOUR_ACHIEVEMENT_ID_13: 7.5%\n", o);
            Assert.Empty(PlayGamesPlatform.reportedScores);   // 3 does not beat 3
            foreach (var (id, progress) in new[] { ("01", 0), ("11", 30), ("12", 15), ("13", 7.5) })   // zone 1, survival 10/20/40
                Assert.Equal(progress, PlayGamesPlatform.reportedProgress["YOUR_ACHIEVEMENT_ID_" + id], 3);

            Press("OptionsButton", 300);   // closes the options
            // A survival score is reported, and saved to sub_survival, only when it beats the
            // saved best.
            Survive(4);
            Assert.Equal(4, PlayGamesPlatform.reportedScores.Values.Single());
            Assert.Equal(4, SaveCentral.GetInt("sub_survival"));
            PlayGamesPlatform.reportedScores.Clear();
            Survive(2);
            Assert.Empty(PlayGamesPlatform.reportedScores);   // 2 does not beat 4
            Assert.Equal(4, SaveCentral.GetInt("sub_survival"));
        }
        finally { Environment.SetEnvironmentVariable("PLAYER_ID", null); }
    }

    [Fact]
    public void PromoCodesRefuseGrantPremiumOrMergeAPrefOncePerDevice()
    {
        Scene.Start();
        Code.instance = null;   // static as in Unity, where the scene loads once; another test's scene set it
        Press("OptionsButton", 120);
        // Opens the promo code entry panel from the options.
        Press("Options/Panel/Code");
        InputField field = GameObject.Find("Code/Entry/Field").GetComponent<InputField>();
        Text message = GameObject.Find("Code/Entry/Message").GetComponent<Text>();
        // Sends the code by setting the field and pressing Continue with a single frame, then
        // returns the message shown.
        string Send(string code)
        {
            field.text = code;
            Press("Entry/Continue", 1);
            return message.text;
        }
        Assert.Equal("This code is not valid", Send("nothing1"));
        Assert.Equal(Code.instance.textError, message.color);
        PromoCodeServer.RegisterCodeForTest("OLD7", "pref_music|0");
        // Registering OLD7 and then withdrawing it gives a different message from a code that was
        // never registered.
        PromoCodeServer.RegisterCodeForTest("OLD7", null);
        Assert.Equal("This code is no longer available", Send("old7"));
        // The payloads used here either name a purchase to grant or set a pref to a value.
        PromoCodeServer.RegisterCodeForTest("PREMIUM7", "iap_symmetria.spremium");
        PromoCodeServer.RegisterCodeForTest("RATED7", "pref_rateDone|1");
        try
        {
            Assert.False(Zone.ZoneUnlocked(4));
            // Lower case and a trailing space are still accepted, as the entries above and below
            // show.
            Assert.Equal("Premium unlocked. Enjoy every constellation!", Send("premium7 "));
            Assert.Equal(Code.instance.textSuccess, message.color);
            Assert.True(Purchases.premium.content);
            Assert.True(Zone.ZoneUnlocked(4));
            Assert.False(Options.rateDone.content);
            Assert.Equal("Code accepted!", Send("Rated7"));
            Assert.True(Options.rateDone.content);
            // A second use of the same code on the same device is refused.
            Assert.Equal("This code was already used on this device", Send("RATED7"));
        }
        finally
        {
            // The registry is static, so the codes are withdrawn for the scenes of later tests.
            PromoCodeServer.RegisterCodeForTest("PREMIUM7", null);
            PromoCodeServer.RegisterCodeForTest("RATED7", null);
        }
    }

    [Fact]
    public void PurchaseUnpaidUnlocksNothingApprovedUnlocksAndItsReceiptIsFoundAtStart()
    {
        Scene.Start();
        Press("Menu/Campaign", 300);
        // Moves the map to a zone that shows the premium label.
        Press("Zones/Right", 300);
        Assert.True(Interface.instance.currentPremiumLabel);
        Press("PremiumLabel/Button");
        Assert.Equal("Unlock every constellation for 0,99 €", GameObject.Find("Premium/Main/Buy/Label").GetComponent<Text>().text);
        Assert.Contains("Purchase failed: symmetria.spremium", Logged(() => Press("Premium/Main/Buy")));   // the store answers unpaid
        Assert.False(Purchases.premium.content);
        // The premium panel stays open after the unpaid purchase.
        Assert.True(Interface.instance.premium.gameObject.activeSelf);
        Assert.False(Zone.ZoneUnlocked(1));

        // Reset in the finally block, so later tests' stores answer unpaid again.
        FakeStore.ApproveForTest(true);
        try
        {
            Press("Premium/Main/Buy");
            Assert.True(Purchases.premium.content);
            Assert.False(Interface.instance.premium.gameObject.activeSelf);
            Assert.True(Interface.instance.bought.gameObject.activeSelf);
            Assert.False(Interface.instance.currentPremiumLabel);
            Assert.True(Zone.ZoneUnlocked(1));

            Scene.Start();   // another device of the same store account: Recheck finds the receipt
            Assert.True(Purchases.premium.content);
        }
        finally { FakeStore.ApproveForTest(false); }
    }

    [Fact]
    public void AdsForAPlayerWithoutPremiumAndNoneForAPremiumPlayer()
    {
        // Level 1 is played twice, giving three results before level 3, whose pre-level popup
        // leads to the video offer.
        string[] play = Cmds(Menu, Level1, Level2, Level1, "click level 3", "wait 2", "press PopupPreLevel.Play", "wait 1", "screen",
            "press Premium/Main/Video", "wait 1", "screen");
        // Play already prepends the logo wait, so Menu's first command is skipped.
        string o = HostRun.Play(play.Skip(1).ToArray());
        string[] s = HostRun.Screens(o);
        Assert.Single(o.Split("Supersonic: showInterstitial\n").Skip(1));
        Assert.Equal(3, o.Substring(0, o.IndexOf("Supersonic: showInterstitial")).Split("[PopupResult]").Length);   // at the third result
        Assert.StartsWith("[Premium] PREMIUM | Unlock every constellation for 0,99 € | Watch a video to play this level\n", s[3]);
        // The pattern's (.*\n)* allows any lines between the press and the video, and . never
        // crosses a newline.
        Assert.Matches("> press Premium/Main/Video\n(.*\n)*Supersonic: showRewardedVideo\nAnalytics: StartGame level=l03", o);
        Assert.StartsWith("[Ingame] 00:01 | 1/2\n", s[4]);   // the video ran the offer's action: the level

        string dir = Device.NewPrefsDir();
        // The device is prepared in this process and premium is set before the host runs on that
        // folder.
        Device.Start(dir);
        Purchases.premium.SetValue(true);   // a player who bought premium
        o = HostRun.Run(dir, play);
        Assert.DoesNotContain("Supersonic", o);
        Assert.StartsWith("[Ingame]", HostRun.Screens(o)[3]);   // no offer before the level
    }
}
