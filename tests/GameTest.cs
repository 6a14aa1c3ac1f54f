using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host from a clean world with its own temporary data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        Host.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }

    protected static string Do(params string[] commands) { return string.Concat(commands.Select(Host.Do)); }

    protected static GameObject Find(string name) { return Host.Find(name); }

    protected static T Get<T>(string name) { return Host.Find(name).GetComponent<T>(); }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    protected static GlobalManager Global { get { return GlobalManager.Instance; } }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static GameObject Player { get { return GameManager.Instance.player; } }

    protected static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "save.bin"); } }

    /// <summary>
    /// Quits (saving) and starts the program again on the same data folder.
    /// </summary>
    protected static string Restart()
    {
        Host.Quit();
        return Host.Start();
    }

    protected static string ToLevelSelect() { return Do("MenuManager GoToLevelSelect", "wait 1.2"); }

    /// <summary>
    /// Marks the levels before this one passed, as earlier wins would, before level select reads them.
    /// </summary>
    protected static void PassLevelsBefore(int level)
    {
        for (int i = 0; i < level - 1; i++) Global.levelsProgressList[i].IsLevelPassed = true;
    }

    /// <summary>
    /// From the menu through level select to the level, and past its 3 s input lock; returns what
    /// was printed up to the level's start.
    /// </summary>
    protected static string PlayLevel(int level)
    {
        PassLevelsBefore(level);
        ToLevelSelect();
        for (int town = 1; town < (level + 9) / 10; town++) Do("swipe -200");
        string printed = Do("Town" + (level + 9) / 10 + " OnMouseUpAsButton", "LevelButton" + level + " Clicked", "LevelSelectManager Play", "wait 2.5");
        Assert.Equal("Level_" + level, Scene);
        Do("wait 3");
        return printed;
    }
}
