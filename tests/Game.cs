// Test helper: a fresh temporary folder per test (HOME, current directory and a copy of Assets/),
// the host example's own scenes, and its commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    /// <summary>
    /// Computed once per process and shared by every Game.
    /// </summary>
    private static readonly string Repository = FindRepository();
    private readonly string previousDirectory = Directory.GetCurrentDirectory();
    private readonly string previousHome = Environment.GetEnvironmentVariable("HOME");
    /// <summary>
    /// Unique per instance through a GUID in "N" form (32 hex digits, no hyphens); Dispose deletes
    /// it.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "picross-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Points HOME, the current directory and Application.dataPath at a private copy of Assets, so
    /// saves land under Root. Profiles go under HOME/Documents, which is why that folder is created
    /// here. Clearing Overrides drops values set by a previous test, and the fixed seed makes
    /// Random rolls repeat between runs.
    /// </summary>
    public Game()
    {
        Copy(Path.Combine(Repository, "Assets"), Path.Combine(Root, "Assets"));
        Environment.SetEnvironmentVariable("HOME", Root);
        Directory.CreateDirectory(Path.Combine(Root, "Documents"));
        Directory.SetCurrentDirectory(Root);
        Application.dataPath = Path.Combine(Root, "Assets");
        Scenes.Overrides.Clear();
        UnityEngine.Random.InitState(1);
    }

    /// <summary>A saved profile, remembered as the current one, as the menu leaves it.</summary>
    public PlayerProfile Profile(string name, int mode = 0, int solved = 0, int items = 0)
    {
        // The save folder is created first so Save has somewhere to write; all three item counts
        // get the same value.
        Directory.CreateDirectory(PlayerProfile.getSaveFolder());
        var profile = new PlayerProfile { playerName = name, audioVolume = 1, musicVolume = 1, gameMode = mode, solvedLevels = solved, hammerCount = items, bombCount = items, canCount = items };
        profile.Save();
        PlayerPrefs.SetString("currentProfile", name);
        return profile;
    }

    /// <summary>
    /// Lets the scene run 0.1 seconds of frames before any command is sent; returning this allows
    /// "using var game = new Game().Start(n)".
    /// </summary>
    public Game Start(int scene)
    {
        Host.Start(scene);
        Host.Frames(0.1f);
        return this;
    }

    /// <summary>Runs command lines as the host reads them; returns what they print.</summary>
    public string Run(string commands)
    {
        // Lines run strictly in order, so a "wait" delays everything after it; an empty line is
        // also passed to Execute.
        return string.Concat(commands.Split('\n').Select(Host.Execute));
    }

    public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    public static bool Shown(string panel) { return Host.Show().Contains("panel " + panel + "\n"); }

    /// <summary>
    /// The previous current directory is restored before Root is deleted, since Root is the current
    /// directory until then.
    /// </summary>
    public void Dispose()
    {
        Engine.Reset();
        Directory.SetCurrentDirectory(previousDirectory);
        Environment.SetEnvironmentVariable("HOME", previousHome);
        Application.dataPath = null;
        Directory.Delete(Root, true);
    }

    /// <summary>
    /// Recursive copy; File.Copy throws if a target exists, which cannot happen inside a freshly
    /// named Root.
    /// </summary>
    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    private static string FindRepository()
    {
        // Walks up parent folders from the test binary folder until one contains Assets/Resources.
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets", "Resources"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
