using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh device for an in-process test: its own prefs folder, the levels loaded and the saved
/// progress initialised, as the game's start does.
/// </summary>
static class Device
{
    public static string NewPrefsDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PREFS_DIR", dir);
        return dir;
    }

    public static void Start(string dir = null)
    {
        Environment.SetEnvironmentVariable("PREFS_DIR", dir ?? NewPrefsDir());
        Level.Load();
        SaveCentral.Initialize();
        Options.Initialize();
        Purchases.Initialize();
        Localization.Initialize();
    }
}

/// <summary>
/// The main scene built in this process through the host's own scene code, for features whose stand-in
/// only a test's own call may set (an approving store, a registered promo code).
/// </summary>
static class Scene
{
    public static void Start(string prefsDir = null)
    {
        Environment.SetEnvironmentVariable("PREFS_DIR", prefsDir ?? Device.NewPrefsDir());
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "127.0.0.1:9");
        IfcZone.zoneInstances = null;   // the zone map's pools are static, as in Unity; a new scene starts them anew
        Scenes.MainScene();
        Frames(60);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) UnityEngine.Engine.Frame();
    }
}
