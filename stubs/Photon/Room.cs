// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: rooms, their options, lobby and region.
using ExitGames.Client.Photon;

/// <summary>A room as the lobby lists it.</summary>
public class RoomInfo
{
    internal readonly string m_Name;
    internal readonly Hashtable m_Properties = new Hashtable();
    internal byte m_MaxPlayers;

    internal RoomInfo(string name) { m_Name = name; }

    public string name { get { return m_Name; } }
    public Hashtable CustomProperties { get { return m_Properties; } }
    [System.Obsolete("Use CustomProperties")] public Hashtable customProperties { get { return m_Properties; } }
    /// <summary>The players in the room: the local player while it is in it.</summary>
    public int playerCount { get { return PhotonNetwork.PlayersIn(this); } }
    /// <summary>0 means no limit.</summary>
    public byte maxPlayers { get { return m_MaxPlayers; } }
}

/// <summary>The room the local player is in.</summary>
public class Room : RoomInfo
{
    internal readonly bool m_Visible = true;

    internal Room(string name, RoomOptions options) : base(name)
    {
        if (options == null) return;
        m_Visible = options.isVisible;
        m_MaxPlayers = options.maxPlayers;
        m_Properties.Merge(options.customRoomProperties);
    }

    /// <summary>Merges the given keys into the room's properties (a null value removes its key). With
    /// expectedValues, only when every expected key holds the expected value.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !m_Properties.Matches(expectedValues)) return;
        m_Properties.Merge(propertiesToSet);
    }

    public override string ToString() { return "Room '" + m_Name + "' " + playerCount + "/" + m_MaxPlayers; }
}

/// <summary>What CreateRoom makes the room with.</summary>
public class RoomOptions
{
    public RoomOptions() { }
    public bool isOpen { get; set; } = true;
    public bool isVisible { get; set; } = true;
    public byte maxPlayers { get; set; }
    public Hashtable customRoomProperties { get; set; }
    public string[] customRoomPropertiesForLobby { get; set; }
}

/// <summary>A lobby; CreateRoom takes null for the default one.</summary>
public class TypedLobby
{
    public TypedLobby() { }
}

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5 }
