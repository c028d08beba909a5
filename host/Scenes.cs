// The game's two scenes as the Unity editor holds them: scene 0 (the logo) and scene 1 (the game), each
// object with the components and field values its scripts need. Sprites and clips are blank placeholders.
// Layout, in world units: the camera (orthographic, size 8) sees x -4.5..4.5, y -8..8. UI panels sit under
// "Canvas" (50 px a world unit). The menu and the zone map hang under "Scroll", which Interface moves: the
// menu at its origin, the map 20 units below, scaled 1/45 as Interface and IfcZone count (674.5 a zone).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene as plain objects and components. The two shared lists are filled here, cleared
/// again by Begin at the start of every scene, and read by Program: panels by its screen printout,
/// pointer by its click and swipe handling.
/// </summary>
public static class Scenes
{
    // Objects printed by the host's "screen" command as panels, with their texts.
    public static readonly HashSet<GameObject> panels = new HashSet<GameObject>();
    // What takes a click that no button takes, topmost first (the popup veil, the zone map's EventTrigger).
    // Pointer areas as the editor's event triggers: down, up, and a click when the pointer was not dragged.
    public static readonly List<(GameObject go, Action down, Action up, Action click)> pointer = new List<(GameObject, Action, Action, Action)>();

    /// <summary>
    /// Every text and the logo sprite start fully transparent. Program's text collector skips any
    /// text with alpha at or below 0.02, so the screen printout shows nothing for the logo until
    /// the logo script raises the alpha.
    /// </summary>
    public static void LogoScene()
    {
        Begin();
        Camera();
        logo l = Go<logo>("Logo");
        panels.Add(l.gameObject);
        l.renderer = l.gameObject.AddComponent<SpriteRenderer>();
        l.texts = new[] { Txt(l.transform, "Studio", "STUDIO", 0, -1.5f), Txt(l.transform, "Presents", "presents", 0, -2.2f) };
        // The chained assignment gives the sprite renderer and both texts the same transparent
        // white.
        l.renderer.color = l.texts[0].color = l.texts[1].color = new Color(1, 1, 1, 0);
        Engine.EndScene();
    }

    /// <summary>
    /// Program's level-load callback runs this when level 1 is asked for. The build goes in order:
    /// game and prefabs, camera and Interface, audio, services and effects, background, the
    /// scrolling menu and zone map, then the canvas popups.
    /// </summary>
    public static void MainScene()
    {
        Begin();
        // Game2 first: its Awake starts the game (levels, saves, options, texts), like a script execution order.
        Game2 game = Go<Game2>("Game");
        // Prefabs is inactive, so every template hung under it is inactive in the hierarchy.
        // Program's Live and Find skip all of them, and none is printed as a panel.
        Transform prefabs = Go("Prefabs", null, 0, 0, false).transform;
        // The Line template is shared: FullWave takes it at 274 and QuakeWave at 301.
        GameObject cell = Go<SpriteRenderer>("Cell", prefabs).gameObject, line = Go<SpriteRenderer>("Line", prefabs).gameObject;
        CubiInstance ci = cell.AddComponent<CubiInstance>();
        ci.label = Txt(cell.transform, "Number", "");
        ci.skullSprite = S("skull");
        var grids = new DrawingInstance[3];
        // Index 0 becomes model_quad and indexes 1 and 2 become reflex_quad, which is the order
        // the screen printout walks the grids. The laser also aims at grids[1].
        for (int i = 0; i < 3; i++) (grids[i] = Go<DrawingInstance>(new[] { "Model", "Player1", "Player2" }[i], game.transform)).cell = cell;
        game.model_quad = grids[0];
        game.reflex_quad = new[] { grids[1], grids[2] };
        FullTip tip = Go<FullTip>("FullTip", prefabs);
        tip.scale = 1f;
        Go<SpriteRenderer>("Ring", tip.transform);
        game.tipPrefab = tip.gameObject;
        // Program counts any object holding a Bomb as a panel, so a live bomb prints its Counter
        // text. This template stays silent only because it sits under Prefabs.
        Bomb bomb = Go<Bomb>("Bomb", prefabs);
        bomb.gameObject.AddComponent<SpriteRenderer>();
        bomb.sprites = new[] { S("calm"), S("hurry"), S("last") };
        Txt(Go("Counter", bomb.transform).transform, "Text", "");
        game.bombPrefab = bomb.gameObject;
        fxFullWave fullWave = Go<fxFullWave>("FullWave", prefabs);
        fullWave.line = line;
        // WaveGeneric takes this object at 299. Program's printout counts the live Wave components
        // whose active flag is set.
        Wave wave = Go<Wave>("Wave", prefabs);
        wave.twave = Go<SpriteRenderer>("Ring", wave.transform).transform;

        Camera cam = Camera();
        Interface ifc = Go<Interface>("Interface");
        ifc.mainCamera = cam;
        ifc.hshare = ifc.gameObject.AddComponent<HShare>();
        // Both arrays hold five colours in parallel order. pause.pressedColors at 573 holds the
        // same compColors array, not a copy.
        ifc.contColors = new[] { C(0xE74C3C), C(0xE67E22), C(0xF1C40F), C(0x2ECC71), C(0x3498DB) };
        ifc.compColors = new[] { C(0x96281B), C(0xA04000), C(0xB7950B), C(0x1D8348), C(0x1F618D) };
        ifc.disabledText = C(0x7F8C8D);
        ifc.disabledTextCurrent = Color.white;
        ifc.disabledColor = C(0x566573);
        ifc.skyColor = ifc.menuBackgroundColor = C(0x1B2631);
        ifc.worldSign = S("sign");
        ifc.union = S("union");

        // Thirteen entries are made: musicName first, then twelve effect names. Each entry's
        // template gets a blank AudioClip carrying the same name.
        MelvovexAudio audio = Go<MelvovexAudio>("Audio");
        audio.sounds = new List<MelvovexAudio.MelvovexAudioSoundEntry>();
        foreach (string n in new[] { MelvovexAudio.musicName, "click_positive", "click_negative", "click_alternate", "popup_enter", "popup_exit",
            "constellation_change", "campaign_transition", "campaign_transition_down", "campaign_transition_up", "enter_game", "return_to_menu", "bomb_tick" })
            audio.sounds.Add(new MelvovexAudio.MelvovexAudioSoundEntry { template = new MelvovexAudio.MelvovexAudioSound { namet = n, clip = new AudioClip(n) } });

        GameObject services = Go("Services");
        // The four service components are added by type, and no fields are set on them.
        foreach (Type t in new[] { typeof(Purchases), typeof(Publi_IronSource), typeof(Publi_Unity), typeof(AverageSystem) }) services.AddComponent(t);
        Go<WaveGeneric>("Waves").waveObj = wave.gameObject;
        FXQuakeWave quake = Go<FXQuakeWave>("QuakeWave");
        quake.line = line;
        quake.color = Color.white;
        LaserFX laser = Go<LaserFX>("Laser");
        laser.laserDrawing = grids[1];
        // Both arrays are sized before the loops below fill them, with four emitters and two beams
        // as children of Laser.
        laser.lasers = new Transform[4];
        laser.beams = new Transform[2];
        for (int i = 0; i < 4; i++) laser.lasers[i] = Go<SpriteRenderer>("Emitter" + i, laser.transform).transform;
        for (int i = 0; i < 2; i++) laser.beams[i] = Go<SpriteRenderer>("Beam" + i, laser.transform).transform;
        Transform areas = Go("Areas").transform;
        ifc.p1Area = Go<SpriteRenderer>("P1", areas).transform;
        ifc.p2Area = Go<SpriteRenderer>("P2", areas).transform;
        ifc.mpLineMark = Go("Line", areas).transform;
        // The sprite sits under an inactive UberVeil object. Its 9 by 16 scale matches the
        // camera's view, which spans x -4.5..4.5 and y -8..8.
        ifc.uberVeil = Go<SpriteRenderer>("Sprite", Go("UberVeil", null, 0, 0, false).transform);
        ifc.uberVeil.transform.localScale = new Vector3(9, 16, 1);

        // Background and its decorations.
        ifc.backgroundGrad = Go<SpriteRenderer>("Background").gameObject;
        Go<RainFX>("Rain", ifc.backgroundGrad.transform, 0, 6);
        FlareFX flares = Go<FlareFX>("Flares", ifc.backgroundGrad.transform, 0, 7);
        flares.flares = new SpriteRenderer[3];
        // With i - 1, the three flares land at x -1, 0 and 1 under Flares.
        for (int i = 0; i < 3; i++) flares.flares[i] = Go<SpriteRenderer>("Flare" + i, flares.transform, i - 1, 0);
        Go<SpriteRenderer>("Bolt", Go<FXRayo>("Rayo", ifc.backgroundGrad.transform, 2, 5).transform);
        ifc.stars = Go<FXEstrellitas>("Stars").gameObject;
        // The five stars step from (-4, 7) to (4, -5): x grows by 2 and y falls by 3 each time.
        // Each star also gets an Image.
        for (int i = 0; i < 5; i++) Go<BackStar>("Star" + i, ifc.stars.transform, i * 2 - 4, 7 - i * 3).gameObject.AddComponent<Image>();
        Go<FXStarite>("Starite", ifc.stars.transform, 3, 3);
        FXMountain mountains = Go<FXMountain>("Mountains");
        ifc.mountains = mountains.transform;
        mountains.mountains = new Transform[13];
        for (int i = 0; i < 13; i++)
        {
            // The thirteen mountains run from x = -4.5 (i = 0) to 12 * 0.75 - 4.5 = 4.5 (i = 12),
            // all at y = -7.
            mountains.mountains[i] = Go<SpriteRenderer>("Mountain" + i, mountains.transform, i * 0.75f - 4.5f, -7).transform;
            mountains.mountains[i].localScale = new Vector3(100, 100, 250);
        }

        // The menu, and the zone map below it.
        Transform scroll = Go("Scroll").transform;
        ifcMainMenu menu = Go<ifcMainMenu>("Menu", scroll);
        ifc.menuT = ifc.mainMenu = menu.transform;
        ifc.main_menu = menu;
        panels.Add(menu.gameObject);
        Gradient title = Txt(menu.transform, "Title", "MIRROR", 0, 5.5f).gameObject.AddComponent<Gradient>();
        title.topColor = C(0xF1C40F);
        title.bottomColor = C(0xE74C3C);
        ifc.logoRenderer = Go<Image>("Logo", menu.transform, 0, 4.5f);
        ifc.logoRenderer.material = new Material { name = "Logo" };
        FXHappyNova nova = Go<FXHappyNova>("Nova", menu.transform, 0, 2);
        // Curve reads its arguments as time and value pairs, so breathing goes 1, then 1.05 at
        // time 1, then back to 1 at time 2.
        nova.breathing = Curve(0, 1, 1, 1.05f, 2, 1);
        nova.breathingAux = Curve(0, 1, 1, 0.97f, 2, 1);
        nova.motivation1 = Curve(0, 1, 0.3f, 1.2f, 0.6f, 0.9f, 1, 1);
        nova.motivation1Aux = Curve(0, 1, 0.3f, 0.85f, 0.6f, 1.1f, 1, 1);
        nova.gameObject.AddComponent<FX_Nova>().patitas = Go<SpriteRenderer>("Patitas", nova.transform).transform;
        FX_MenuWave menuWave = Go<FX_MenuWave>("Wave", menu.transform, 0, 2);
        menuWave.waveSprite = menuWave.gameObject.AddComponent<SpriteRenderer>();
        // In Btn, an id of 0 or more adds a localised Label. The Battle button fills both the
        // battle and multiplayer fields.
        menu.campaign = Btn(menu.transform, "Campaign", 2, 0, -0.5f, menu.Campaign);
        Go<FXParpadeoBoton>("Glow", menu.campaign.transform).gameObject.AddComponent<SpriteRenderer>();
        menu.survival = Btn(menu.transform, "Survival", 3, 0, -2, menu.Survival);
        menu.battle = menu.multiplayer = Btn(menu.transform, "Battle", 4, 0, -3.5f, menu.Battle);
        // The Facebook button is made with Go, not Btn, so it has no listener and no label.
        menu.facebook = Go<Button>("Facebook", menu.transform, 3, -6.5f);
        // One Lock image goes under each of the three mode buttons at local (2, 0), in the same
        // order as the array.
        menu.blockIcon = Array.ConvertAll(new[] { menu.campaign, menu.survival, menu.battle }, b => Go<Image>("Lock", b.transform, 2, 0).gameObject);

        Transform zones = Go("Zones", scroll, 0, -20).transform;
        // At a scale of 1/45, 45 local units make one world unit. Everything placed under the map
        // below is written in multiples of 45 for that reason.
        zones.localScale = Vector3.one / 45f;
        ifc.zonesT = zones;
        panels.Add(zones.gameObject);
        GameObject touch = Go("Touch", zones);
        // Program.Pointer uses the first active entry in this list. The veil is inserted ahead of
        // Touch at 468, so Touch takes taps and drags only while the veil is inactive.
        pointer.Add((touch, ifc.StartDrag, ifc.StopDrag, ifc.Tap));
        // At local ±171 the arrows sit at about ±3.8 world units, inside the ±4.5 view. Their id
        // of -1 gives them no label.
        ifc.leftFlechita = Btn(zones, "Left", -1, -171, 0, ifc.LeftFlechita).gameObject;
        ifc.rightFlechita = Btn(zones, "Right", -1, 171, 0, ifc.RightFlechita).gameObject;
        Transform slide = ifc.zonesTslide = Go("Slide", zones).transform;
        // IfcZone.CheckInstances reads the slide's first five children: the level button, two titles, two stars-left.
        ifcLevel lvl = Go<ifcLevel>("Level", slide, 0, 0, false);
        // Program's printout looks up overSprite.sprite in overSpriteModels and prints that index
        // as the star count, but only when it is above 0.
        lvl.numbers = new Sprite[10];
        for (int i = 0; i < 10; i++) lvl.numbers[i] = S("digit" + i);
        lvl.overSpriteModels = new[] { S("stars0"), S("stars1"), S("stars2"), S("stars3") };
        lvl.graphicTransform = Go("Graphic", lvl.transform).transform;
        lvl.backSprite = Go<SpriteRenderer>("Back", lvl.graphicTransform);
        lvl.overSprite = Go<SpriteRenderer>("Over", lvl.graphicTransform);
        lvl.textSprites = new[] { Go<SpriteRenderer>("Digit0", lvl.graphicTransform), Go<SpriteRenderer>("Digit1", lvl.graphicTransform) };
        // When this outline is active on a level button, the screen printout marks that level
        // "next".
        lvl.outlineWave = Go<SpriteRenderer>("Outline", lvl.transform).gameObject;
        // A scale of 45 cancels the map's 1/45, so the titles and stars-left panels show at world
        // scale 1.
        for (int i = 0; i < 2; i++) Txt(slide, "Title" + (i + 1), "").transform.localScale = Vector3.one * 45;
        for (int i = 0; i < 2; i++)
        {
            ifcStarsLeft left = Go<ifcStarsLeft>("StarsLeft" + (i + 1), slide, 0, 0, false);
            left.transform.localScale = Vector3.one * 45;
            // Because the parent's scale nets to 1, the 0.6 local offset is also 0.6 world units.
            left.text = Txt(left.transform, "Text", "", 0.6f, 0);
        }
        Level.Load(); // for the zones' level counts, which the editor's layout has as data
        for (int z = 0; z < 5; z++)
        {
            // 674.4993 local units divided by 45 is about 15 world units, so each zone starts
            // roughly 15 units to the right of the one before.
            IfcZone zone = Go<IfcZone>("Zone" + z, slide, 674.4993f * z, 0);
            zone.zoneIndex = z;
            zone.unionSprite = zone.unionSpriteGlow = S("union");
            // -5 * 45 local units puts the anchor 5 world units below its zone.
            zone.starsleftAnchor = Go("StarsAnchor", zone.transform, 0, -5 * 45).transform;
            zone.invertStarsleft = z % 2 == 1;
            // ZoneCount relies on the Level.Load call at 387. The two per-level arrays are sized
            // from it.
            int n = Zone.ZoneCount(z);
            zone.lPositions = new Vector3[n];
            zone.imSizes = new float[n];
            for (int i = 0; i < n; i++)
            {
                // Level buttons zig-zag down the map, about 4 world units apart.
                zone.lPositions[i] = new Vector3((i % 2 == z % 2 ? -1.6f : 1.6f) * 45, (3 - 2.2f * i) * 45, 0);
                zone.imSizes[i] = 1f;
            }
        }
        RectTransform label = Go<RectTransform>("PremiumLabel");
        ifc.premiumLabel = label;
        // Registered as a panel so its Button's label shows up in the printout.
        panels.Add(label.gameObject);
        Btn(label, "Button", 17, 0, -6.2f, ifc.Purchase);

        // UI panels.
        Transform canvas = Go("Canvas").transform;
        // A scale of 0.02 is 50 pixels per world unit. For example, the options button at (190,
        // 370) ends up at world (3.8, 7.4), near the top right of the view.
        canvas.localScale = Vector3.one * 0.02f;
        Transform optionsRoot = Go("OptionsRoot", canvas).transform;
        ifc.optionsButton = Btn(optionsRoot, "OptionsButton", -1, 190, 370, ifc.GoOptions).gameObject;
        ifcOptions o = ifc.options = Panel<ifcOptions>("Options", optionsRoot);
        // At 316 pixels the panel's texts sit 6.32 world units right, beyond the 4.5 edge.
        // Program's on-screen check drops them until the panel's position changes.
        Transform p = Go<RectTransform>("Panel", o.transform, 316, 0).transform;
        o.parentRect = (RectTransform)p;
        o.scroll = p.gameObject.AddComponent<ScrollRect>();
        // Rows step 36 downward from 380. Restore reuses Code's y, and Credits then jumps 108,
        // which leaves room for the code entry's children placed at -36, -54 and -72.
        float y = 380;
        Button row;
        // With an id of -1 the button has no Label child, so Label creates an empty one. With an
        // id of 0 or more it returns the localised one Btn already made.
        o.musict = Label(row = Btn(p, "Music", 5, 0, y, o.Music));
        o.music = Check(row);
        o.soundt = Label(row = Btn(p, "Sound", 6, 0, y -= 36, o.Sound));
        o.sound = Check(row);
        o.tipst = Label(row = Btn(p, "Tips", -1, 0, y -= 36, o.Tips));
        o.tips = Check(row);
        o.colorHelpt = Label(row = Btn(p, "ColorHelp", -1, 0, y -= 36, o.ColorHelp));
        o.colorHelp = Check(row);
        o.gameCenterTitle = Label(row = Btn(p, "PlayGames", -1, 0, y -= 36, o.Gcenter));
        o.gameCenterEnabled = Txt(row.transform, "State", "", 0, -18);
        o.gcenterEnabled = Check(row);
        // This object sits at the panel's origin, so the Leaderboard and Achievements buttons keep
        // the same y column as the other rows.
        o.gCenterOpen = Go("PlayGamesOpen", p);
        Btn(o.gCenterOpen.transform, "Leaderboard", 15, 0, y -= 36, o.OpenLeaderboards);
        Btn(o.gCenterOpen.transform, "Achievements", 18, 0, y -= 36, o.OpenAchievements);
        o.languages = new GameObject[2];
        o.languagest = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            // The lambda captures this per-iteration copy. Capturing i would have both closures
            // see its final value, 2.
            int lang = i;
            o.languagest[i] = Label(row = Btn(p, new[] { "English", "Spanish" }[i], -1, 0, y -= 36, () => o.Language(lang)));
            o.languagest[i].text = new[] { "English", "Español" }[i];
            o.languages[i] = Check(row);
        }
        // The Code component goes on the Code button's own object, and o.codes and o.code both
        // refer to it.
        Code code = (o.codes = Btn(p, "Code", 8, 0, y -= 36, o.Codes).gameObject.AddComponent<Code>());
        o.code = code.gameObject;
        // Entry starts inactive. Program's type command looks only for active input fields, so
        // this field needs Entry shown first.
        code.codeMode = Go("Entry", code.transform, 0, 0, false);
        code.field = Go<InputField>("Field", code.codeMode.transform, 0, -36);
        code.field.onValueChanged.AddListener(code.RefreshMessage);
        code.message = Txt(code.codeMode.transform, "Message", "", 0, -54);
        code.textNormal = Color.white;
        code.textError = C(0xE74C3C);
        code.textSuccess = C(0x2ECC71);
        Btn(code.codeMode.transform, "Continue", 12, 0, -72, code.Continue);
        o.restore = Btn(p, "Restore", -1, 0, y, o.Restore).gameObject;
        Btn(p, "Credits", 7, 0, y -= 108, o.Credits);
        Btn(p, "Rate", 9, 0, y -= 36, o.OpenRatePage);
        Btn(p, "MoreGames", 10, 0, y -= 36, o.MoreGames);
        o.textFacebook = Label(Btn(p, "Facebook", -1, 0, y -= 36, o.OpenFacebook));
        o.textTwitter = Label(Btn(p, "Twitter", -1, 0, y -= 36, o.OpenTwitter));
        Btn(p, "Quit", 11, 0, y -= 36, o.Quit);
        o.back = Btn(p, "Back", 40, 0, y -= 36, o.BackToMenu).gameObject;
        o.id = Txt(p, "Id", "", -80, y -= 36);
        o.version = Txt(p, "Version", "", 80, y);

        ifc.popupVeil = Go<Veil>("Veil", canvas, 0, 0, false);
        ifc.popupVeil.image = ifc.popupVeil.gameObject.AddComponent<Image>();
        ifc.popupVeil.image.color = Color.clear;
        // The veil has only a click action. Program's Handle skips the null down and up actions,
        // and a swipe, which drags, never calls the click.
        pointer.Insert(0, (ifc.popupVeil.gameObject, null, null, ifc.popupVeil.Click));

        ifcPremium prem = ifc.premium = Panel<ifcPremium>("Premium", canvas);
        prem.main = Go("Main", prem.transform).transform;
        prem.title = Txt(prem.main, "Title", "PREMIUM", 0, 150);
        prem.rend1 = Go<Image>("Glow1", prem.main, -100, 150);
        prem.rend2 = Go<Image>("Glow2", prem.main, 100, 150);
        prem.price = Label(Btn(prem.main, "Buy", -1, 0, 50, prem.Purchase));
        prem.video = Btn(prem.main, "Video", 19, 0, -30, prem.SeeVideo).gameObject;
        prem.back = Btn(prem.main, "Back", 13, 0, -110, prem.Back).gameObject;
        ifcBought bought = ifc.bought = Panel<ifcBought>("Bought", canvas);
        Loc(Txt(bought.transform, "Text", "", 0, 50), 20);
        Btn(bought.transform, "Continue", 12, 0, -50, bought.Continue);

        ifcRate rate = ifc.ifcRate = Panel<ifcRate>("Rate", canvas);
        ifc.rateMain = rate.gameObject;
        Loc(Txt(rate.transform, "Title", "", 0, 150), 9);
        Btn(rate.transform, "Rate", 9, 0, 60, rate.DoRate);
        // With an id of -1 the label stays blank, so its text is set directly.
        Label(Btn(rate.transform, "NovaTwitter", -1, 0, 0, rate.NovaTwitter)).text = "@ExampleArtistOne";
        Label(Btn(rate.transform, "VallezoTwitter", -1, 0, -40, rate.VallezoTwitter)).text = "@ExampleArtistTwo";
        Btn(rate.transform, "Back", 13, 0, -120, rate.Back);
        // This helper is made with Nova, not Panel, so it is made inactive and added to panels by
        // hand.
        ifcShare rateNova = Nova(canvas, "RateNova", ifcShare.NovaTypes.Rate, 9);
        ifc.rateNova = rateNova.gameObject;
        rateNova.gameObject.SetActive(false);
        panels.Add(ifc.rateNova);

        Credits credits = ifc.credits = Panel<Credits>("Credits", canvas);
        Loc(Txt(credits.transform, "Title", "", 0, 250), 7);
        Label(Btn(credits.transform, "Web", -1, 0, 170, credits.Web)).text = "Studio web";
        Label(Btn(credits.transform, "Garrovex", -1, 0, 130, credits.WebGarrovex)).text = "Partner web";
        Label(Btn(credits.transform, "Twitter", -1, 0, 90, credits.NormalTwitter)).text = "Studio on Twitter";
        Label(Btn(credits.transform, "Facebook", -1, 0, 50, credits.NormalFacebook)).text = "Studio on Facebook";
        Label(Btn(credits.transform, "NovaTwitter", -1, 0, 10, credits.NovaTwitter)).text = "Artist one on Twitter";
        Label(Btn(credits.transform, "VallezoTwitter", -1, 0, -30, credits.VallezoTwitter)).text = "Artist two on Twitter";
        Btn(credits.transform, "Back", 13, 0, -150, credits.Back);

        PopupBattleResult battle = ifc.popupBattleResult = Panel<PopupBattleResult>("BattleResult", canvas);
        battle.p1_label1 = Txt(battle.transform, "P1Result", "", 0, 250);
        battle.p1_label2 = Txt(battle.transform, "P1Points", "", 0, 200);
        battle.p2_label1 = Txt(battle.transform, "P2Result", "", 0, -250);
        battle.p2_label2 = Txt(battle.transform, "P2Points", "", 0, -200);
        battle.nova = Go<SpriteRenderer>("Nova", battle.transform).transform;
        // Each star stub is an inactive Image under its own row holder, at y 120 for player one
        // and -120 for player two.
        battle.starStub1 = Go<Image>("Star", Go("Stars1", battle.transform, 0, 120).transform, 0, 0, false).gameObject;
        battle.starStub2 = Go<Image>("Star", Go("Stars2", battle.transform, 0, -120).transform, 0, 0, false).gameObject;
        Btn(battle.transform, "Retry", 14, -80, 0, battle.Retry);
        Btn(battle.transform, "Back", 13, 80, 0, battle.Back);

        ifcSurvival1 surv = ifc.survival1 = Panel<ifcSurvival1>("Survival", canvas);
        // This title reads from the "game" category rather than Loc's default "interface".
        Loc(Txt(surv.transform, "Title", "", 0, 250), 2, "game");
        Loc(Txt(surv.transform, "BestCaption", "", 0, 150), 60);
        surv.best = Txt(surv.transform, "Best", "", 0, 110);
        surv.scoreObject = Go("Score", surv.transform, 0, 50);
        Loc(Txt(surv.scoreObject.transform, "Caption", ""), 62);
        surv.score = Txt(surv.scoreObject.transform, "Value", "", 0, -40);
        // Loc returns the same Text, which lets the chain reach its GameObject.
        surv.newRecord = Loc(Txt(surv.transform, "NewRecord", "", 0, -40), 63).gameObject;
        Btn(surv.transform, "Play", 14, 0, -120, surv.Play);
        Btn(surv.transform, "Back", 13, 0, -180, surv.Hide);

        PopupPreLevel pre = ifc.popupPreLevel2 = Panel<PopupPreLevel>("PopupPreLevel", canvas);
        pre.title = Txt(pre.transform, "Title", "", 0, 200);
        pre.subtitle = Txt(pre.transform, "Subtitle", "", 0, 150);
        Loc(Txt(pre.transform, "BestCaption", "", 0, 80), 60);
        pre.record = Txt(pre.transform, "Record", "", 0, 40);
        Btn(pre.transform, "Play", 14, 0, -60, pre.Play);
        Btn(pre.transform, "Back", 13, 0, -120, pre.Back);

        PopupResult res = ifc.popupResult = Panel<PopupResult>("PopupResult", canvas);
        res.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) res.stars[i] = Go<Image>("Star" + (i + 1), res.transform, i * 60 - 60, 250).gameObject;
        res.title = Txt(res.transform, "Title", "", 0, 180);
        res.value = Txt(res.transform, "Value", "", 0, 130);
        Loc(Txt(res.transform, "BestCaption", "", -80, 70), 60);
        res.best = Txt(res.transform, "Best", "", -80, 40);
        Loc(Txt(res.transform, "AverageCaption", "", 80, 70), 61);
        res.average = Txt(res.transform, "Average", "", 80, 40);
        // Btn takes a parameterless Action, so the lambda supplies Back's false argument.
        Btn(res.transform, "Back", 37, 0, -60, () => res.Back(false));
        ifc.share = Nova(res.transform, "ShareNova", ifcShare.NovaTypes.Share, 70).gameObject;

        // Ingame is made with Go, so unlike the popups it starts active. The assignment inside Add
        // also fills ingameObject.
        ifcIngame ing = Go<ifcIngame>("Ingame", canvas);
        panels.Add(ifc.ingameObject = ing.gameObject);
        ing.pallete1 = new[] { C(0x2C3E50), C(0x1ABC9C), C(0xE67E22), C(0x9B59B6), C(0xF1C40F) };
        // The first five colours of palleteMP repeat pallete1, and eight more follow.
        ing.palleteMP = new[] { C(0x2C3E50), C(0x1ABC9C), C(0xE67E22), C(0x9B59B6), C(0xF1C40F), C(0xE74C3C),
            C(0x3498DB), C(0xD35400), C(0x8E44AD), C(0xF39C12), C(0xC0392B), C(0x566573), C(0x27AE60) };
        ing.cartela = Go<Image>("Cartela", ing.transform, 0, 420).transform;
        ing.cartelaText = Txt(ing.cartela, "Text", "");
        ing.timeText = Txt(ing.transform, "Time", "", -150, 380);
        ing.roundsText = Txt(ing.transform, "Rounds", "", 150, 380);
        ing.fullWave = fullWave.gameObject;
        ifcPause pause = ing.pausePanel = Panel<ifcPause>("Pause", ing.transform);
        ((RectTransform)pause.transform).anchoredPosition = new Vector2(0, 367);
        // Both buttons sit at the same spot under Ingame rather than under the hidden pause panel.
        // Resume starts inactive, so only one of the two shows at a time.
        pause.button1 = Btn(ing.transform, "PauseButton", -1, 190, 380, ing.Pause).gameObject;
        pause.button2 = Btn(ing.transform, "ResumeButton", -1, 190, 380, ing.UnPause).gameObject;
        pause.button2.SetActive(false);
        pause.title = Txt(pause.transform, "Title", "", 0, 150);
        pause.subtitle = Txt(pause.transform, "Subtitle", "", 0, 110);
        pause.button = Btn(pause.transform, "Back", -1, 0, -100, ing.Fermer);
        pause.backText = Label(pause.button);
        pause.hint = Btn(pause.transform, "Tips", -1, 0, 40, pause.SetToggle).gameObject;
        pause.hintText = Label(pause.hint.GetComponent<Button>());
        pause.hintText.text = "TIPS";
        pause.hintToggle = Check(pause.hint.GetComponent<Button>());
        pause.colorh = Btn(pause.transform, "ColorHelp", -1, 0, 0, pause.SetColorh).gameObject;
        pause.colorhText = Label(pause.colorh.GetComponent<Button>());
        pause.colorhText.text = "COLOUR HELP";
        pause.colorhToggle = Check(pause.colorh.GetComponent<Button>());
        pause.pressedColors = ifc.compColors;
        Engine.EndScene();
    }

    /// <summary>
    /// Clearing here stops logo-scene entries from carrying into scene 1, where Program would
    /// otherwise print or click them.
    /// </summary>
    static void Begin()
    {
        Engine.BeginScene();
        panels.Clear();
        pointer.Clear();
    }

    static Camera Camera()
    {
        // Size 8 is half the view height: 16 units tall, which gives the 9-wide view the header
        // describes.
        Camera cam = Go<Camera>("Main Camera", null, 0, 0);
        cam.transform.position = new Vector3(0, 0, -10);
        cam.orthographicSize = 8;
        return cam;
    }

    /// <summary>
    /// SetParent with false keeps the given values as local ones, so x and y are relative to the
    /// parent. The active flag is applied last.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component
        => Go(name, parent, x, y, active).AddComponent<T>();

    // An inactive popup under the canvas, printed by "screen".
    static T Panel<T>(string name, Transform parent) where T : Component
    {
        // Popups start inactive. The RectTransform is added only when the object lacks one, so
        // later casts to RectTransform hold.
        T t = Go<T>(name, parent, 0, 0, false);
        if (t.transform is not RectTransform) t.gameObject.AddComponent<RectTransform>();
        panels.Add(t.gameObject);
        return t;
    }

    static Text Txt(Transform parent, string name, string text, float x = 0, float y = 0)
    {
        Text t = Go<Text>(name, parent, x, y);
        t.text = text;
        return t;
    }

    /// <summary>
    /// It returns the same Text, so calls can be chained. Category defaults to "interface".
    /// </summary>
    static Text Loc(Text t, int id, string category = "interface")
    {
        LocalizedText l = t.gameObject.AddComponent<LocalizedText>();
        l.category = category;
        l.id = id;
        return t;
    }

    // A button calling onClick, with a localised "Label" Text when id >= 0.
    static Button Btn(Transform parent, string name, int id, float x, float y, Action onClick)
    {
        // Label at 637 finds the "Label" child this creates, so an id of 0 or more and a later
        // Label call share one Text.
        Button b = Go<Button>(name, parent, x, y);
        b.onClick.AddListener(onClick);
        if (id >= 0) Loc(Txt(b.transform, "Label", ""), id);
        return b;
    }

    static Text Label(Button b) => b.transform.Find("Label")?.GetComponent<Text>() ?? Txt(b.transform, "Label", "");
    /// <summary>
    /// The check mark is an active Image 120 pixels left of its row's centre.
    /// </summary>
    static GameObject Check(Button b) => Go<Image>("Check", b.transform, -120, 0).gameObject;

    // The rate or share helper: its button slides from A to B.
    static ifcShare Nova(Transform parent, string name, ifcShare.NovaTypes type, int id)
    {
        // Point A is 300 pixels right of the helper and point B sits at its origin. The Nova
        // button calls Rate or Share according to the type.
        ifcShare s = Go<ifcShare>(name, parent, 0, -250);
        s.novaType = type;
        s.pointA = Go("A", s.transform, 300, 0).transform;
        s.pointB = Go("B", s.transform).transform;
        s.origin = Btn(s.transform, "Nova", id, 0, 0, type == ifcShare.NovaTypes.Rate ? s.Rate : s.Share).transform;
        s.vanishAnim = Curve(0, 1, 1, 0);
        return s;
    }

    static Sprite S(string name) => new Sprite(name);
    /// <summary>
    /// Each byte becomes one channel. For example, 0xFF8000 gives r = 255/255 = 1, g = 128/255 ≈
    /// 0.502 and b = 0, with Unity's three-argument Color setting alpha to 1.
    /// </summary>
    static Color C(int rgb) => new Color((rgb >> 16) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);

    static AnimationCurve Curve(params float[] tv)
    {
        // Integer division pairs the arguments up as time and value, and an odd trailing value is
        // dropped. Curve(0, 1, 1, 0) gives the keys (0, 1) and (1, 0).
        var keys = new Keyframe[tv.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
        return new AnimationCurve(keys);
    }
}
