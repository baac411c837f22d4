// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: the player.
using ExitGames.Client.Photon;

/// <summary>A player of the room. The process has one: the local player, ID 1, master client of its room.</summary>
public class PhotonPlayer
{
    readonly int m_ID;
    readonly Hashtable m_Properties = new Hashtable();
    string m_NickName = "";

    internal PhotonPlayer(int id) { m_ID = id; }

    public string NickName { get { return m_NickName; } set { m_NickName = value ?? ""; } }
    [System.Obsolete("Use NickName")] public string name { get { return NickName; } }

    /// <summary>The player's properties; customProperties is the same table.</summary>
    public Hashtable CustomProperties { get { return m_Properties; } }
    [System.Obsolete("Use CustomProperties")] public Hashtable customProperties { get { return m_Properties; } }

    /// <summary>Merges the given keys into the properties (a null value removes its key). With expectedValues,
    /// only when every expected key holds the expected value.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !m_Properties.Matches(expectedValues)) return;
        m_Properties.Merge(propertiesToSet);
    }

    /// <summary>The nick name, as the chat shows the sender; "#01" style when it is empty.</summary>
    public override string ToString()
    {
        return string.IsNullOrEmpty(m_NickName) ? "#" + m_ID.ToString("00") : m_NickName;
    }
}
