using System.Collections.Generic;

/// <summary>
/// Campaign state kept across scene loads: every mission seen on the map, and the ids of the
/// mission being played and of the one after it (empty outside a campaign).
/// </summary>
public static class MissionHandler
{
    /// <summary>
    /// Filled by each Mission node's Awake, so it must exist before the first one runs.
    /// </summary>
    public static List<MissionLight> m_missions = new List<MissionLight>();
    public static Missions Missions;
    public static string m_curMissionID;
    public static string m_nextMissionID;
}
