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
