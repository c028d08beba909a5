/*
 * Runs the game end to end. Most tests give HostRun.Run or HostRun.Play a script of commands
 * (frames, wait, screen, press, click, key, swipe, type, focus) and check its output, where each
 * screen command prints one text snapshot that HostRun.Screens returns in order. A second run on
 * the same prefs directory, or Device.Start on it in-process, checks what was stored. The last
 * test builds the main scene in this process and steps Engine.Frame itself, capturing the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starting the game and its menus, each run through the host as a player runs it.
/// </summary>
public class StartTests
{
    [Fact]
    public void LogoFadesMenuShowsAndTheDeviceKeepsItsProfile()
    {
        string dir = Device.NewPrefsDir();
        // The first snapshot comes 15 frames in, before the fade ends, so the logo texts are still
        // parenthesized. The later waits, 2.5 s in all, reach the menu.
        string o = HostRun.Run(dir, "frames 15", "screen", "wait 1", "screen", "wait 1.5", "screen");
        string[] s = HostRun.Screens(o);
        Assert.Equal("[Logo] (STUDIO) | (presents)\n", s[0]);
        Assert.Equal("[Logo] STUDIO | presents\n", s[1]);
        Assert.Equal("[Menu] MIRROR | CAMPAIGN | SURVIVAL | BATTLE\n", s[2]);
        Assert.Contains("Creating new profile", o);
        // The id is read from the first run's log so the second run on the same directory can be
        // checked to reuse that profile instead of creating one.
        string id = Regex.Match(o, @"Setting current profile (\S+)").Groups[1].Value;

        string again = HostRun.Run(dir, "wait 2.5");
        Assert.DoesNotContain("Creating new profile", again);
        Assert.Contains("Setting current profile " + id + "\n", again);
    }

    [Fact]
    public void MainMenuOpensTheZoneMapSurvivalAndBattle()
    {
        // Escape returns to the menu from each screen, and the waits let transitions finish before
        // the next press. The battle snapshot shows a timer and a 0 - 0 score above the model grid
        // and player 2's grid.
        string[] s = HostRun.Screens(HostRun.Play("press ifcMainMenu.Campaign", "wait 5", "screen", "key Escape", "wait 5",
            "press ifcMainMenu.Survival", "screen", "key Escape", "press ifcMainMenu.Battle", "wait 2", "screen"));
        Assert.StartsWith("[Zones] ARIES", s[0]);
        Assert.Contains("[Survival] SURVIVAL | BEST | 0 | PLAY | BACK", s[1]);
        Assert.Matches(@"^\[Ingame\] \d\d:\d\d \| 0 - 0\n\[Grid Model\]", s[2]);
        Assert.Contains("[Grid Player2]", s[2]);
    }

    [Fact]
    public void ZoneMapMovesBetweenConstellationsOffersPremiumAndStartsALevel()
    {
        // On a fresh profile the right arrow moves to Taurus and shows the premium offer. swipe -4
        // moves on to Gemini, swipe 4 comes back, and the left arrow returns to Aries. Escape
        // reaches the menu before level 1 starts.
        string[] s = HostRun.Screens(HostRun.Play("press ifcMainMenu.Campaign", "wait 5", "click level 2", "wait 2", "screen",
            "press Interface.RightFlechita", "wait 5", "screen", "click PremiumLabel/Button", "wait 1", "screen",
            "press ifcPremium.Back", "wait 1", "swipe -4", "wait 5", "screen", "swipe 4", "wait 5", "press Interface.LeftFlechita", "wait 5", "screen",
            "key Escape", "wait 5", "screen", "press ifcMainMenu.Campaign", "wait 5", "click level 1", "wait 2", "screen"));
        Assert.Equal("[Zones] ARIES #e74c3c | levels 1:next 2:locked 3:locked 4:locked\n", s[0]);
        Assert.Equal("[Zones] TAURUS #e67e22 | 2 | levels 5:locked 6:locked 7:locked 8:locked\n[PremiumLabel] Unlock every constellation\n", s[1]);
        Assert.Matches(@"^\[Premium\] PREMIUM \| Unlock every constellation for \S+ € \| BACK\n$", s[2]);
        Assert.StartsWith("[Zones] GEMINI #f1c40f | 4 | levels 9:locked", s[3]);
        Assert.StartsWith("[Zones] ARIES", s[4]);
        Assert.StartsWith("[Menu]", s[5]);
        // The started level shows 00:00, 1/1 and an empty two-by-two grid for player 1.
        Assert.Contains("[Ingame] 00:00 | 1/1\n[Grid Model]\n", s[6]);
        Assert.Contains("[Grid Player1]\n  ..\n  ..\n", s[6]);
    }

    [Fact]
    public void OptionsPanelTogglesSwitchesLanguageAndOpensPages()
    {
        string dir = Device.NewPrefsDir();
        // The toggle presses flip each setting, which the second snapshot shows parenthesized, and
        // Language 1 switches the texts to Spanish at once. For the promo code, an empty entry and
        // three letters keep the prompt, while seven letters change it to the continue hint. focus
        // out/in after Facebook means the app took the native link, so no web fallback opens.
        // Twitter without it falls back to its web address after 2.1 s.
        string o = HostRun.Run(dir, "wait 2.5", "press Interface.GoOptions", "wait 2", "screen", "press Leaderboard", "press Achievements",
            "press ifcOptions.Music", "press ifcOptions.Sound", "press ifcOptions.Tips", "press ifcOptions.ColorHelp", "press ifcOptions.Gcenter", "screen",
            "press ifcOptions.Language 1", "screen", "press ifcOptions.Codes", "type", "screen", "type ABC", "screen", "type ABCDEFG", "screen",
            "press ifcOptions.MoreGames", "press ifcOptions.OpenFacebook", "focus out", "focus in", "wait 2.1", "press ifcOptions.OpenTwitter", "wait 2.1",
            "press ifcOptions.Quit", "screen");
        string[] s = HostRun.Screens(o);
        Assert.Contains("[Options] MUSIC | SOUND | Tips: on | (Colour help: off) | GOOGLE PLAY GAMES | Google Play Games: on | LEADERBOARD | ACHIEVEMENTS | English | (Español) |", s[0]);
        Assert.Contains("[Options] (MUSIC) | (SOUND) | (Tips: off) | Colour help: on | GOOGLE PLAY GAMES | (Google Play Games: off) | English |", s[1]);
        Assert.Contains("[Menu] MIRROR | CAMPAÑA | SUPERVIVENCIA | BATALLA\n", s[2]);
        Assert.Contains("| Ayuda de color: sí | GOOGLE PLAY GAMES | (Google Play Games: no) | (English) | Español | CÓDIGO PROMOCIONAL |", s[2]);
        Assert.Contains("CÓDIGO PROMOCIONAL | Escribe tu código | CONTINUAR", s[3]);
        Assert.Contains("CÓDIGO PROMOCIONAL | Escribe tu código | CONTINUAR", s[4]);
        Assert.Contains("CÓDIGO PROMOCIONAL | Pulsa continuar para enviarlo | CONTINUAR", s[5]);
        Assert.Contains("Social: ShowLeaderboardUI\n", o);
        Assert.Contains("Social: ShowAchievementsUI\n", o);
        Assert.Contains("OpenURL: " + ifcOptions.moreWeb + "\n", o);
        Assert.Contains("OpenURL: " + ifcOptions.fbNative + "\n", o);
        Assert.DoesNotContain(ifcOptions.fbWeb, o);   // the native link left the game
        Assert.Matches("OpenURL: twitter:///user.screen_name=ExampleStudio\n(.*\n)*> wait 2.1\nOpenURL: " + ifcOptions.twWeb + "\n", o);
        Assert.EndsWith("quit\n", o);
        Assert.Equal(6, s.Length);

        // A second run on the same directory shows the toggles and the Spanish language kept, plus
        // the two thanks texts for the social pages that were opened.
        string[] again = HostRun.Screens(HostRun.Run(dir, "wait 2.5", "press Interface.GoOptions", "wait 2", "screen"));
        Assert.Contains("[Options] (MÚSICA) | (SONIDO) | (Consejos: no) | Ayuda de color: sí | GOOGLE PLAY GAMES | (Google Play Games: no) | (English) | Español |", again[0]);
        Assert.Contains("¡Gracias por tu me gusta! | ¡Gracias por seguirnos!", again[0]);
    }

    [Fact]
    public void RatePromptAndCreditsFromTheZoneMap()
    {
        string dir = Device.NewPrefsDir();
        // Options opened from the zone map add a back-to-menu button. On the rate page an artist's
        // Twitter button falls back to the web address unless focus leaves and returns. Each
        // credits button logs its own address, and Options/Panel/Back from the zone map ends on
        // the menu.
        string o = HostRun.Run(dir, "wait 2.5", "press ifcMainMenu.Campaign", "wait 5", "press Interface.GoOptions", "wait 2", "screen",
            "press ifcOptions.OpenRatePage", "wait 1", "screen", "press ifcRate.DoRate", "press ifcRate.NovaTwitter", "wait 2.1",
            "press ifcRate.VallezoTwitter", "focus out", "focus in", "wait 2.1", "press ifcRate.Back", "wait 1", "screen",
            "press Interface.GoOptions", "wait 2", "press ifcOptions.Credits", "wait 1", "screen", "press Credits.Web", "press Credits.WebGarrovex",
            "press Credits.NormalFacebook", "press Credits.NormalTwitter", "press Credits.NovaTwitter", "press Credits.VallezoTwitter", "wait 2.1",
            "press Credits.Back", "wait 1", "screen", "press Interface.GoOptions", "wait 2", "press Options/Panel/Back", "wait 5", "screen");
        string[] s = HostRun.Screens(o);
        Assert.Contains("| QUIT | BACK TO MENU |", s[0]);
        Assert.Equal("[Rate] RATE US | RATE US | @ExampleArtistOne | @ExampleArtistTwo | BACK\n[RateNova] RATE US\n", s[1]);
        Assert.Contains("OpenURL: " + ifcOptions.rateWeb + "\n", o);
        Assert.Contains("OpenURL: " + ifcOptions.twWebNova + "\n", o);
        Assert.Contains("OpenURL: " + ifcOptions.twNativeVallezo + "\n", o);
        Assert.DoesNotContain(ifcOptions.twWebVallezo, o);   // focus came back: the app opened
        Assert.StartsWith("[Zones] ARIES", s[2]);
        Assert.Equal("[Credits] CREDITS | Studio web | Partner web | Studio on Twitter | Studio on Facebook | Artist one on Twitter | Artist two on Twitter | BACK\n", s[3]);
        foreach (string url in new[] { "http://www.fendalor.com", "http://www.elretro.com", "fb://page/100000000000001",
            "https://www.facebook.com/100000000000001/", "https://www.twitter.com/FendaLor/", "https://www.twitter.com/Fenvifen/", "https://www.twitter.com/Vallezo/" })
            Assert.Contains("OpenURL: " + url + "\n", o);
        Assert.StartsWith("[Zones] ARIES", s[4]);
        Assert.StartsWith("[Menu]", s[5]);
        Device.Start(dir);
        // Reading the directory back in-process shows that the rate prompt was stored as done.
        Assert.True(Options.rateDone.content);
    }

    /// <summary>
    /// In-process, on the host's own scene: the decorations run and the mountains follow the music.
    /// </summary>
    [Fact]
    public void DecorationsRunAndMountainsFollowTheMusic()
    {
        Device.NewPrefsDir();
        // Web requests are pointed at a local address for this in-process run.
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "127.0.0.1:9");
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Console output is captured so the last assertion can check that no exception text was
        // logged during the frames. The finally block restores it even when an assertion fails.
        Console.SetOut(log);
        try
        {
            IfcZone.zoneInstances = null;   // as Scene.Start: the zone map's static pools start anew with the scene
            Scenes.MainScene();
            // 120 frames with no spectrum give each mountain's baseline depth scale. A flat
            // spectrum of 0.5 over 256 bins must then raise every mountain by more than 100 within
            // 60 frames.
            for (int i = 0; i < 120; i++) Engine.Frame();
            Transform[] m = Interface.instance.mountains.GetComponent<FXMountain>().mountains;
            float[] quiet = m.Select(t => t.localScale.z).ToArray();
            AudioSource.testSpectrum = Enumerable.Repeat(0.5f, 256).ToArray();
            for (int i = 0; i < 60; i++) Engine.Frame();
            for (int i = 0; i < m.Length; i++) Assert.True(m[i].localScale.z > quiet[i] + 100, "mountain " + i);
            Assert.Null(GameObject.Find("Rayo"));   // its bolt faded out, then it went

            Text title = GameObject.Find("Menu/Title").GetComponent<Text>();
            Gradient g = title.GetComponent<Gradient>();
            float bottom = title.vertices.Min(v => v.position.y);
            // The title's Gradient colours vertices by height: those at the lowest y take the
            // bottom colour and all others the top colour.
            Assert.All(title.vertices, v => Assert.Equal(v.position.y == bottom ? g.bottomColor : g.topColor, v.color));
        }
        finally
        {
            Console.SetOut(stdout);
            // testSpectrum is static, so it is cleared here to keep it from carrying into later
            // tests.
            AudioSource.testSpectrum = null;
        }
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
