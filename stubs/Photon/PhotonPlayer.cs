// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: the player.
using ExitGames.Client.Photon;

/// <summary>A player of the room. The process has one: the local player, ID 1, master client of its room.</summary>
public class PhotonPlayer
{
    readonly int m_ID;
    readonly bool m_IsLocal;
    string m_NickName = "";

    internal PhotonPlayer(int id, bool isLocal)
    {
        m_ID = id;
        m_IsLocal = isLocal;
        CustomProperties = new Hashtable();
    }

    public int ID { get { return m_ID; } }
    public bool IsLocal { get { return m_IsLocal; } }
    [System.Obsolete("Use IsLocal")] public bool isLocal { get { return m_IsLocal; } }

    public string NickName { get { return m_NickName; } set { m_NickName = value ?? ""; } }
    [System.Obsolete("Use NickName")] public string name { get { return NickName; } set { NickName = value; } }

    /// <summary>The player's properties; customProperties is the same table.</summary>
    public Hashtable CustomProperties { get; internal set; }
    [System.Obsolete("Use CustomProperties")] public Hashtable customProperties { get { return CustomProperties; } internal set { CustomProperties = value; } }

    /// <summary>Merges the given keys into the properties (a null value removes its key). With expectedValues,
    /// only when every expected key holds the expected value.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !CustomProperties.Matches(expectedValues)) return;
        CustomProperties.Merge(propertiesToSet);
    }

    /// <summary>The nick name, as the chat shows the sender; "#01" style when it is empty.</summary>
    public override string ToString()
    {
        return string.IsNullOrEmpty(m_NickName) ? "#" + m_ID.ToString("00") : m_NickName;
    }
}
