using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a new start of the program: the stand-in forgotten, preferences in a fresh
/// file of the test's own, the scenes registered as the host gives them, and the printed lines kept.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter printed = new StringWriter();

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Restart();
        Console.SetOut(printed);
    }

    /// <summary>Forgets everything but the preferences file, as quitting and starting again does.</summary>
    protected static void Restart()
    {
        Engine.Reset();
        // The store keeps its controller in a static of the game's, set once per run of the program.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AudioSource.oneShots.Clear();
        Scenes.Register();
    }

    /// <summary>Loads a scene by name as the host does: its builder runs and its objects wake.</summary>
    protected static void Load(string scene)
    {
        Engine.Load(Engine.scenes.FindIndex(s => s.name == scene));
    }

    /// <summary>Loads a level and runs it past its ready screen, into play.</summary>
    protected static LevelManager Play(int level)
    {
        Load(level.ToString());
        Wait(2.5f);
        return Find<LevelManager>();
    }

    /// <summary>
    /// Puts the player at x with its feet at the given height (the ground's by default) and the camera at x + 1.42,
    /// where it follows a walk, then lets a frame pass. The activator and the left shredder jump with the camera:
    /// they meet what is at their new place only.
    /// </summary>
    protected static void GoTo(float x, float feet = Scenes.GroundTop)
    {
        Camera.main.transform.position = new Vector3(x + 1.42f, 0, 0);
        Find<PlayerController>().transform.position = new Vector3(x, feet + 0.5f, 0);
        Wait(0.02f);
    }

    /// <summary>The host's commands: `wait`, `key`, `show` and button presses.</summary>
    protected static void Run(string command) => Commands.Run(command);

    protected static void Wait(float seconds) => Run(FormattableString.Invariant($"wait {seconds}"));

    protected static void Key(string key) => Run("key " + key);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }
}
