// Boots the game the way the example player does, on a fresh prefs file per test unless one is given.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N") + ".prefs");
    }

    /// <summary>Starts the game on the prefs file (a new one when null) and runs its first frames.</summary>
    public static string Start(string prefs = null, System.Action beforeBoot = null)
    {
        prefs = prefs ?? NewPrefs();
        UnityHost.Output = null;
        UnityHost.PrefsPath = prefs;
        UnityHost.Reset();
        beforeBoot?.Invoke();
        UnityHost.Boot(typeof(GameController).Assembly);
        UnityHost.Run(0.2f);
        return prefs;
    }

    public static string Text(string path)
    {
        return UnityHost.Texts().FirstOrDefault(t => t.Key == path).Value;
    }

    public static bool Logged(string fragment)
    {
        return UnityHost.Lines.Any(l => l.Contains(fragment));
    }
}
