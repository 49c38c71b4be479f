using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty world with its own save folder, and captures the console, where
/// the stand-in writes the log and each sound played. Scenes are built by the example host.
/// </summary>
public abstract class World : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly string saves = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();

    static World()
    {
        Scenes.Register();
        EngineHost.SetAxis("Mouse ScrollWheel", 0f);
    }

    protected World()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saves);
        foreach (Transform t in Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            if (t.parent == null) Object.Destroy(t.gameObject);
        Host.Frames(1);
        // What a fresh start of the game has.
        GameInputLock.Reset();
        SpiderCompanion.ResetUnlockState();
        typeof(SaveManager).GetProperty("IsQuitting").SetValue(null, false);
        Time.timeScale = 1f;
        Screen.SetResolution(1920, 1080, true);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frames(2);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    /// <summary>The sounds played since the last call.</summary>
    protected string[] Sounds()
    {
        string[] sounds = output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("[sound]")).ToArray();
        output.GetStringBuilder().Clear();
        return sounds;
    }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static string SavePath(string file) => Path.Combine(Application.persistentDataPath, file);
}
