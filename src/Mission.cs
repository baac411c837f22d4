/*
 * Displays one campaign mission node whose state is kept in PlayerPrefs. In Awake it registers a
 * MissionLight copy in the static MissionHandler list, which MenuButton walks to continue to the
 * next map. Clicking a node that isn't locked hands mode and enemy type to ConnectMenu, records
 * current and next mission ids, and loads the scene asynchronously. ResetAllMissions clears saved
 * states and reloads the campaign menu, so each node's Awake reads them afresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Mission : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {

    public string m_id;
    public string m_nextMissionID;
    /// <summary>
    /// The inspector value is only a default; Awake replaces it with the saved int whenever the key
    /// exists.
    /// </summary>
    public State m_state;
    public EnemyTypes EnemyType;
    [HideInInspector]
    public string m_principleModName;
    [HideInInspector]
    public string m_enemyType;
    public PrincipleModNames PrincipleMod = PrincipleModNames.SpFind;
    public bool isDefault = false;
    public Image m_icon;
    public GameObject m_selectedIndicator;
    public GameObject rotateCircle;
    public GameObject m_whiteCircle;

    public Sprite m_unlockedIcon, m_lockedIcon, m_completedIcon;

    public string m_sceneToLoad;

    void Awake () {
        // The key is "Mission" + m_id + "State", e.g. "Mission3State" for id "3". An absent key is
        // seeded from the inspector state, so later loads read it back.
        if(PlayerPrefs.HasKey("Mission" + m_id + "State"))
        {
            m_state = (State)PlayerPrefs.GetInt("Mission" + m_id + "State");
        }
        else
        {
            PlayerPrefs.SetInt("Mission" + m_id + "State", (int)m_state);
        }

        // SpFind and SpKill map to the long mode strings that MenuButton checks in
        // unlockedGameModes; SpTime and SpWave use their enum names.
        switch(PrincipleMod)
        {
            case PrincipleModNames.SpFind:
                m_principleModName = "SpFind Object";
                break;
            case PrincipleModNames.SpKill:
                m_principleModName = "SpKill a number of zombies";
                break;
            case PrincipleModNames.SpTime:
                m_principleModName = PrincipleMod.ToString();
                break;
            case PrincipleModNames.SpWave:
                m_principleModName = PrincipleMod.ToString();
                break;
        }

        m_enemyType = EnemyType.ToString();

        switch (m_state)
        {
            case State.Unlocked:
                m_icon.sprite = m_unlockedIcon;
                rotateCircle.SetActive(true);
                break;
            case State.Locked:
                m_icon.sprite = m_lockedIcon;
                rotateCircle.SetActive(false);
                break;
            case State.Completed:
                m_icon.sprite = m_completedIcon;
                rotateCircle.SetActive(false);
                break;
        }

        // Adds an entry while the static list size differs from the number of Mission objects
        // found. With 5 nodes, the Awakes grow it from 0 to 5, and reloading the same scene finds
        // 5 already and adds none.
        if(MissionHandler.m_missions.Count != FindObjectsOfType<Mission>().Length)
        {
            MissionHandler.m_missions.Add(new MissionLight(m_id, m_nextMissionID, m_principleModName, m_enemyType, m_sceneToLoad));
            // Missions is rebuilt from the whole list after every addition.
            MissionHandler.Missions = new Missions(MissionHandler.m_missions);
        }
    }

	public void OnPointerClick (PointerEventData eventData) {

        if (m_state != State.Locked)
        {
            ConnectMenu.instance.gameMode = m_principleModName;
            ConnectMenu.instance.enemyType = m_enemyType;

            Feedback.ShowPopup("LOADING", 1000);
            Feedback.instance.m_loadingObject.SetActive(true);
            MissionHandler.m_curMissionID = m_id;
            MissionHandler.m_nextMissionID = m_nextMissionID;

            SceneManager.LoadSceneAsync(m_sceneToLoad);
        }
	}

    public void ResetAllMissions()
    {
        foreach(Mission mission in FindObjectsOfType<Mission>())
        {
            PlayerPrefs.DeleteKey("Mission" + mission.m_id + "State");

            if (mission.isDefault)
            {
                // Only default missions are written back, as State.Unlocked; the
                // others lose their key and fall back to their inspector state on the next load.
                PlayerPrefs.SetInt("Mission" + mission.m_id + "State", (int)State.Unlocked);
            }
        }

        // Flushes the deletions and defaults before the reload runs each node's Awake again.
        PlayerPrefs.Save();

        Application.LoadLevel("CampaignMenu");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_whiteCircle.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_whiteCircle.SetActive(false);
    }

    /// <summary>
    /// Stored as ints in PlayerPrefs (Unlocked 0, Locked 1, Completed 2), so reordering the members
    /// changes what saved states mean.
    /// </summary>
    public enum State
    {
        Unlocked,
        Locked,
        Completed
    }

    public enum PrincipleModNames
    {
        SpKill,
        SpTime,
        SpWave,
        SpFind
    }

    public enum EnemyTypes
    {
        Zombies,
        Humans,
        ImZombie
    }
}
