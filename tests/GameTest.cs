using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh, as a new run of the game: the engine, the scripts' static
/// fields and an empty data folder. A test fails when an exception was logged on its way.
/// </summary>
public abstract class GameTest : IDisposable {
    static readonly List<KeyValuePair<FieldInfo, object>> statics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine") && !t.Namespace.StartsWith("DG"))
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsInitOnly && !f.IsLiteral)
        .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

    protected readonly List<string> exceptions = new List<string>();
    protected readonly List<string> log = new List<string>();
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest() {
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("NCMB_STORE_PATH", null);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Application.logMessageReceived += OnLog;
        Scenes.Register();
    }

    void OnLog(string text, string stack, LogType type) {
        log.Add(text);
        if (type == LogType.Exception) exceptions.Add(text);
    }

    public void Dispose() {
        Application.logMessageReceived -= OnLog;
        Directory.Delete(dataPath, true);
        Assert.Empty(exceptions);
    }

    /// <summary>The Main scene up to its title screen, the splashes skipped as after a reload.</summary>
    protected static GameManager Title() {
        Const.skipSplash = true;
        Engine.LoadScene(1);
        Engine.Run(4.5f);
        return GameManager.Instance;
    }

    /// <summary>From the title through Opening and Tutorial to a running round.</summary>
    protected static void StartRound() {
        for (int i = 0; i < 3; i++) {
            Driver.Click("ScreenButton");
            Engine.Run(4);
        }
    }

    /// <summary>The component on the scene object of that name, active or not.</summary>
    protected static T Find<T>(string name) where T : Component =>
        Engine.Walk(Engine.SceneRoots()).Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);

    protected static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;
}
