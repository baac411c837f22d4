using System;
using System.Collections.Generic;

/// <summary>
/// The campaign's missions as one object, wrapping the list MissionHandler fills.
/// </summary>
[Serializable]
public class Missions
{
    public List<MissionLight> m_missions;

    public Missions(List<MissionLight> missions)
    {
        m_missions = missions;
    }
}
