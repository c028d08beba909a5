using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the host (the start command) as its own process on a device's prefs folder, with a player's
/// commands on its standard input, and gives back what it printed.
/// </summary>
static class HostRun
{
    public static string Run(string prefsDir, params string[] commands) => RunWith(prefsDir, new (string, string)[0], commands);

    /// <summary>
    /// The same with other settings (environment variables) for the run.
    /// </summary>
    public static string RunWith(string prefsDir, (string name, string value)[] settings, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["PREFS_DIR"] = prefsDir;
        start.Environment["PLAYER_ID"] = "player-one";
        start.Environment["WWW_REDIRECT"] = "127.0.0.1:9"; // no request leaves the machine
        start.Environment.Remove("ACCOUNTS_DIR");
        foreach (var (name, value) in settings) start.Environment[name] = value;
        using Process p = Process.Start(start);
        p.StandardInput.Write(string.Join("\n", commands) + "\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(60000));
        Assert.Equal(0, p.ExitCode);
        return output;
    }

    /// <summary>
    /// The screens printed by each "screen" command, in order.
    /// </summary>
    public static string[] Screens(string output) =>
        output.Split("--- screen\n").Skip(1).Select(s => s.Substring(0, s.IndexOf("\n---\n") + 1)).ToArray();

    /// <summary>
    /// Starts the game on a new device (the logo, then scene 1) and runs the commands.
    /// </summary>
    public static string Play(params string[] commands) => Run(Device.NewPrefsDir(), new[] { "wait 2.5" }.Concat(commands).ToArray());
}
