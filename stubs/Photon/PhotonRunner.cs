// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: the per-frame runner of the callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's hidden object ("PhotonMono", kept across scene loads). Its Update sends the callbacks
/// queued in an earlier frame. Engine.Configure destroys it with everything else, which tells the client
/// that the engine started afresh.
/// </summary>
internal sealed class PhotonRunner : UnityEngine.MonoBehaviour
{
    struct Pending { public int frame; public Action action; }

    static PhotonRunner s_Instance;
    static readonly List<Pending> s_Queue = new List<Pending>();

    /// <summary>True once after the runner of an earlier engine run was destroyed (Engine.Configure).</summary>
    internal static bool EngineWasReset()
    {
        if (ReferenceEquals(s_Instance, null) || s_Instance != null) return false;
        s_Instance = null;
        s_Queue.Clear();
        return true;
    }

    /// <summary>Runs action on the next frame, after the actions queued before it.</summary>
    internal static void Later(Action action)
    {
        Ensure();
        s_Queue.Add(new Pending { frame = Time.frameCount, action = action });
    }

    static void Ensure()
    {
        if (s_Instance != null) return;
        GameObject go = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(go);
        s_Instance = go.AddComponent<PhotonRunner>();
    }

    void Update()
    {
        if (!ReferenceEquals(this, s_Instance)) return;
        int now = Time.frameCount;
        while (s_Queue.Count > 0 && s_Queue[0].frame < now)
        {
            Action a = s_Queue[0].action;
            s_Queue.RemoveAt(0);
            try { a(); }
            catch (Exception e) { Engine.ReportException(e, this, "network callback"); }
            if (!ReferenceEquals(this, s_Instance)) return;
        }
    }
}
