// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: PhotonView, its RPCs and the GetPhotonView extension.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A networked object's identity: its viewID and owner. Views made by PhotonNetwork.Instantiate belong to
/// the local player; a view placed in a scene belongs to the master client (the local player while in a room).
/// </summary>
public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] internal int m_ViewID;
    [SerializeField] internal int m_OwnerId;

    /// <summary>Setting it registers the view for Find (a scene sets its views' IDs so).</summary>
    public int viewID
    {
        get { return m_ViewID; }
        set
        {
            PhotonNetwork.CheckSession();
            Unregister();
            m_ViewID = value;
            if (value != 0) PhotonNetwork.s_Views[value] = this;
        }
    }


    public bool isMine
    {
        get { return m_OwnerId == PhotonNetwork.LocalPlayerId || m_OwnerId == 0 && PhotonNetwork.isMasterClient; }
    }

    void Awake()
    {
        // A copy made with its ID already set (PhotonNetwork.Instantiate) is findable from its Awake on.
        if (m_ViewID != 0 && PhotonView.Find(m_ViewID) == null) viewID = m_ViewID;
    }

    void OnDestroy() { Unregister(); }

    internal void Unregister()
    {
        PhotonView v;
        if (m_ViewID != 0 && PhotonNetwork.s_Views.TryGetValue(m_ViewID, out v) && ReferenceEquals(v, this))
            PhotonNetwork.s_Views.Remove(m_ViewID);
    }

    public static PhotonView Find(int viewID)
    {
        PhotonNetwork.CheckSession();
        PhotonView v;
        if (!PhotonNetwork.s_Views.TryGetValue(viewID, out v)) return null;
        if (v == null) { PhotonNetwork.s_Views.Remove(viewID); return null; }
        return v;
    }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }
    public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>(); }

    /// <summary>Ownership stays as it is: there is no other player to take it from.</summary>
    public void RequestOwnership() { }

    /// <summary>
    /// Runs the [PunRPC] method methodName on every behaviour of this view's object, at once, when the
    /// target includes the local player (All, AllBuffered, AllViaServer, AllBufferedViaServer, MasterClient).
    /// Others and OthersBuffered reach nobody. A last parameter of type PhotonMessageInfo gets the local player
    /// as sender. An exception in the method is reported to the engine, not thrown.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (parameters == null) parameters = new object[] { null };
        PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player);
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (mb == null) continue;
            foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
            {
                object[] args = Arguments(m, parameters, info);
                if (args == null) continue;
                found = true;
                try
                {
                    object r = m.Invoke(mb, args);
                    IEnumerator routine = r as IEnumerator;
                    if (routine != null && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Engine.ReportException(e.InnerException ?? e, mb, "RPC " + methodName); }
                break;
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + m_ViewID + " has no method \"" + methodName + "\" marked with [PunRPC] that takes "
                + parameters.Length + " argument(s): " + ArgumentTypes(parameters));
    }

    static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> s_RpcMethods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

    /// <summary>The [PunRPC] methods of that name on the type and its bases, private ones too.</summary>
    static List<MethodInfo> RpcMethods(Type type, string name)
    {
        Dictionary<string, List<MethodInfo>> byName;
        if (!s_RpcMethods.TryGetValue(type, out byName)) s_RpcMethods[type] = byName = new Dictionary<string, List<MethodInfo>>();
        List<MethodInfo> list;
        if (byName.TryGetValue(name, out list)) return list;
        list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && !m.IsGenericMethod && m.IsDefined(typeof(PunRPC), true)) list.Add(m);
        byName[name] = list;
        return list;
    }

    /// <summary>The call's arguments when the method takes them (count and types), else null.</summary>
    static object[] Arguments(MethodInfo m, object[] parameters, PhotonMessageInfo info)
    {
        ParameterInfo[] ps = m.GetParameters();
        bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        int count = withInfo ? ps.Length - 1 : ps.Length;
        if (count != parameters.Length) return null;
        object[] args = new object[ps.Length];
        for (int i = 0; i < count; i++)
        {
            Type pt = ps[i].ParameterType;
            object a = parameters[i];
            if (a == null ? pt.IsValueType : !pt.IsInstanceOfType(a)) return null;
            args[i] = a;
        }
        if (withInfo) args[count] = info;
        return args;
    }

    static string ArgumentTypes(object[] parameters)
    {
        string[] names = new string[parameters.Length];
        for (int i = 0; i < parameters.Length; i++) names[i] = parameters[i] == null ? "null" : parameters[i].GetType().Name;
        return string.Join(", ", names);
    }

    public override string ToString()
    {
        return "View (" + m_ViewID + ") on " + (gameObject != null ? gameObject.name : "null");
    }
}

public static class Extensions
{
    /// <summary>The PhotonView on the object itself.</summary>
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}
