// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: PhotonNetwork.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The client. Connecting succeeds at once; the callbacks (OnConnectedToPhoton, OnJoinedLobby, OnCreatedRoom,
/// OnJoinedRoom, OnLeftRoom, OnDisconnectedFromPhoton, OnPhotonCreateRoomFailed) go to every behaviour on the
/// next frame, as the engine's Broadcast. The cloud is this process: at most one room, whose only player is
/// the local player, who is also its master client.
/// </summary>
public static class PhotonNetwork
{
    // ---- state of this process's "cloud" ---------------------------------------------------------------
    static bool s_Connected;
    static int s_ConnectionSerial;
    static Room s_Room;          // the process's room, from CreateRoom until it is left
    static bool s_Joined;        // the local player has joined s_Room (its callbacks ran)
    static bool s_Leaving;       // LeaveRoom was called; the room goes on the next frame
    static PhotonPlayer s_Player = new PhotonPlayer(LocalPlayerId);
    static int s_LastViewId;
    static readonly PhotonPlayer[] s_NoPlayers = new PhotonPlayer[0];
    internal static readonly Dictionary<int, PhotonView> s_Views = new Dictionary<int, PhotonView>();

    internal const int LocalPlayerId = 1;
    const int ViewIdsPerPlayer = 1000;

    /// <summary>A new engine (Engine.Configure) means a new process as far as the network goes: drop everything.</summary>
    internal static void CheckSession()
    {
        if (!PhotonRunner.EngineWasReset()) return;
        s_Connected = false;
        s_ConnectionSerial++;
        s_Room = null;
        s_Joined = false;
        s_Leaving = false;
        s_Player = new PhotonPlayer(LocalPlayerId);
        s_LastViewId = 0;
        s_Views.Clear();
    }

    // ---- connection ------------------------------------------------------------------------------------
    public static bool connected { get { CheckSession(); return s_Connected; } }

    /// <summary>Connects at once; OnConnectedToPhoton and then OnJoinedLobby follow on the next frame.</summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        CheckSession();
        if (s_Connected)
        {
            Debug.LogError("ConnectToRegion() failed: already connected. Disconnect() first.");
            return false;
        }
        s_Connected = true;
        int serial = ++s_ConnectionSerial;
        PhotonRunner.Later(() =>
        {
            if (!s_Connected || serial != s_ConnectionSerial) return;
            Engine.Broadcast("OnConnectedToPhoton");
            if (!s_Connected || serial != s_ConnectionSerial) return;
            Engine.Broadcast("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>Disconnects at once, out of any room; OnDisconnectedFromPhoton follows on the next frame.</summary>
    public static void Disconnect()
    {
        CheckSession();
        if (!s_Connected) return;
        s_Connected = false;
        s_ConnectionSerial++;
        s_Room = null;
        s_Joined = false;
        PhotonRunner.Later(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    /// <summary>Settable; nothing arrives from other clients here, so it holds nothing back.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    /// <summary>The round trip to the server in milliseconds: the cloud is this process, so none.</summary>
    public static int GetPing() { return 0; }

    /// <summary>The server clock: the engine's unscaled clock, in seconds.</summary>
    public static double time { get { return Time.realtimeSinceStartup; } }

    // ---- players -------------------------------------------------------------------------------------
    public static PhotonPlayer player { get { CheckSession(); return s_Player; } }
    public static PhotonPlayer[] otherPlayers { get { return s_NoPlayers; } }
    public static PhotonPlayer[] playerList { get { return new[] { player }; } }
    /// <summary>The local player is master client while it is in a room.</summary>
    public static bool isMasterClient { get { return room != null; } }
    /// <summary>Players online: the local player while connected.</summary>
    public static int countOfPlayers { get { return connected ? 1 : 0; } }

    internal static int PlayersIn(RoomInfo r) { return r != null && s_Joined && ReferenceEquals(r, s_Room) ? 1 : 0; }

    // ---- rooms ---------------------------------------------------------------------------------------
    /// <summary>The room the local player is in; null before OnJoinedRoom and once LeaveRoom is done.</summary>
    public static Room room { get { CheckSession(); return s_Joined ? s_Room : null; } }

    /// <summary>The rooms of this process that the lobby lists: the one room while it exists, if visible.</summary>
    public static RoomInfo[] GetRoomList()
    {
        CheckSession();
        return s_Connected && s_Room != null && s_Room.m_Visible ? new RoomInfo[] { s_Room } : new RoomInfo[0];
    }

    public static int countOfRooms { get { return GetRoomList().Length; } }

    /// <summary>
    /// Makes the room with its options and custom properties; on the next frame the local player is in it
    /// and OnCreatedRoom, then OnJoinedRoom, go out. A name that the process's room already has fails with
    /// OnPhotonCreateRoomFailed on the next frame.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        CheckSession();
        if (!s_Connected)
        {
            Debug.LogError("CreateRoom() failed: not connected.");
            return false;
        }
        if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
        if (s_Room != null)
        {
            if (s_Room.name == roomName)
            {
                PhotonRunner.Later(() => Engine.Broadcast("OnPhotonCreateRoomFailed",
                    (object)new object[] { (short)32766, "A game with the specified id already exists." }));
                return true;
            }
            Debug.LogError("CreateRoom() failed: the client is already in room '" + s_Room.name + "'.");
            return false;
        }
        Room created = new Room(roomName, roomOptions);
        s_Room = created;
        s_Joined = false;
        PhotonRunner.Later(() =>
        {
            if (!ReferenceEquals(s_Room, created) || !s_Connected) return;
            s_Joined = true;
            Engine.Broadcast("OnCreatedRoom");
            if (ReferenceEquals(s_Room, created) && s_Joined) Engine.Broadcast("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>
    /// Leaves the room. As the client waits for the server's answer, the room is still there until the next
    /// frame; then it closes (it has no players left) and OnLeftRoom goes out.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        CheckSession();
        if (s_Room == null || s_Leaving)
        {
            Debug.LogWarning("LeaveRoom() called while not in a room.");
            return false;
        }
        Room left = s_Room;
        s_Leaving = true;
        PhotonRunner.Later(() =>
        {
            s_Leaving = false;
            if (!ReferenceEquals(s_Room, left)) return;
            s_Room = null;
            s_Joined = false;
            Engine.Broadcast("OnLeftRoom");
        });
        return true;
    }

    // ---- networked objects --------------------------------------------------------------------------
    /// <summary>
    /// Instantiates the prefab registered under prefabName. Each PhotonView of the copy gets a new viewID
    /// (1001, 1002, ...) and the local player as owner, already in its Awake.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        CheckSession();
        if (room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". The client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the prefab is in a Resources folder.");
            return null;
        }
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] oldIds = new int[prefabViews.Length], oldOwners = new int[prefabViews.Length];
        for (int i = 0; i < prefabViews.Length; i++)
        {
            oldIds[i] = prefabViews[i].m_ViewID; oldOwners[i] = prefabViews[i].m_OwnerId;
            // The copy takes these with the prefab's fields, so its views know their ID and owner in Awake.
            prefabViews[i].m_ViewID = LocalPlayerId * ViewIdsPerPlayer + (++s_LastViewId);
            prefabViews[i].m_OwnerId = LocalPlayerId;
        }
        GameObject go;
        try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++) { prefabViews[i].m_ViewID = oldIds[i]; prefabViews[i].m_OwnerId = oldOwners[i]; }
        }
        // A view whose object is inactive had no Awake yet: register every view of the copy under its ID.
        foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) v.viewID = v.m_ViewID;
        return go;
    }

    /// <summary>Destroys the object (at the end of the frame); its views are gone from PhotonView.Find at once.</summary>
    public static void Destroy(GameObject targetGo)
    {
        CheckSession();
        if (targetGo == null)
        {
            Debug.LogError("PhotonNetwork.Destroy(GameObject) failed: the object is null.");
            return;
        }
        foreach (PhotonView v in targetGo.GetComponentsInChildren<PhotonView>(true)) v.Unregister();
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("PhotonNetwork.Destroy(PhotonView) failed: the view is null.");
            return;
        }
        Destroy(targetView.gameObject);
    }
}
