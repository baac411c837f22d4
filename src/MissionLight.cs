using System;

/// <summary>
/// What the campaign keeps of a Mission node once its scene is gone: its id, the next mission's
/// id, its mode, its enemy type and the scene it loads.
/// </summary>
[Serializable]
public class MissionLight
{
    public string m_id;
    public string m_nextMissionId;
    public string m_principleMod;
    public string m_enemyType;
    public string m_sceneName;

    public MissionLight(string id, string nextMissionId, string principleModName, string enemyType, string sceneToLoad)
    {
        m_id = id;
        m_nextMissionId = nextMissionId;
        m_principleMod = principleModName;
        m_enemyType = enemyType;
        m_sceneName = sceneToLoad;
    }
}
