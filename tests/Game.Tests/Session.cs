// Test helper: boots the game as the host does (fresh PlayerPrefs file, fixed seed, LOGIN loaded)
// and runs the host's typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
    public readonly string Prefs;
    readonly StringWriter m_Out = new StringWriter();
    readonly Commands m_Commands;

    public Session(string prefs = null)
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        HostGame.Boot(Prefs, 1);
        m_Commands = new Commands(m_Out);
    }

    /// <summary>Starts the game again on the same PlayerPrefs file, as a player's next start.</summary>
    public Session Restart() { return new Session(Prefs); }

    /// <summary>Runs command lines and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        m_Out.GetStringBuilder().Clear();
        foreach (string line in lines) m_Commands.Run(line);
        return m_Out.ToString();
    }

    public string Screen { get { return Commands.Show(); } }

    public static T Find<T>(string path) where T : Component
    {
        GameObject go = Engine.FindPath(path);
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<T>();
    }

    public static bool Active(string path) { return Find<Transform>(path).gameObject.activeInHierarchy; }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }
}
