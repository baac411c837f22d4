/*
 * Drives the single-player match setup menu. It keeps unlocked game modes, enemy types and maps in
 * PlayerPrefs as semicolon-separated strings, and marks mode and enemy buttons with checks or
 * padlocks. It copies the chosen mode, enemy and match numbers into the shared
 * ConnectMenu.instance. In the menu scene, Awake sets Instance, finds the default map, settles the
 * enemy type and calls Refresh; Start then parses the number fields. In any other scene, Awake
 * only initialises child list handlers and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class SingleplayerCreateMenuSP : MonoBehaviour
{

    /// <summary>
    /// Set in Awake. Map slots write selectedMap through it, so it must exist before any slot is
    /// clicked.
    /// </summary>
    public static SingleplayerCreateMenuSP Instance;
    /// <summary>
    /// Name of the first map slot flagged setSelectedOnStart; it stays null if no slot is flagged.
    /// </summary>
    private string defaultUnlockedMap;
    /// <summary>
    /// The trailing ';' means Split yields an extra empty piece: "SpFind Object;" splits into
    /// "SpFind Object" and "".
    /// </summary>
    private string defaultUnlockedMode = "SpFind Object;";
	public string defaultUnlockedEnemy = "Zombies;";

    /// <summary>
    /// Rebuilt from PlayerPrefs on every Refresh; mode buttons are matched against it by name.
    /// </summary>
    public List<string> unlockedGameModes = new List<string>();
	/// <summary>
	/// Refresh appends to this list without clearing it first; it is only used with Contains here.
	/// </summary>
	public List<string> unlockedEnemys = new List<string> ();

	/// <summary>
	/// Set only by SetGameMode, and only for an unlocked mode; SetMatchValues switches on it.
	/// </summary>
	public string gameMode;
    public string selectedMap;
    public MenuButton spObjectButton;
    public MenuButton spKillsButton;
    public MenuButton spTimeButton;
    public MenuButton spWaveButton;
    public GameObject Main;
    public GameObject Maps;
    public GameObject FindObjectModText;
    public GameObject GetNumberOfKillsModText;
    public GameObject TimeModText;
    public GameObject WaveModText;
    public GameObject matchTimeText;
    public GameObject objectsToFindText;
    public GameObject zombiesToKillText;
    public GameObject maxAiPerPlayerText;
    public SingleplayerGameMode[] singleplayerGameModes;
	/// <summary>
	/// Refresh addresses these by position: 0 is Zombies, 1 Humans and 2 ImZombie.
	/// </summary>
	public SingleplayerGameMode[] singlePlayerEnemys;

    void Awake ()
    {
        Instance = this;

		// Outside the menu scene, handlers on inactive children are included through the true
		// argument. Their Awake runs before the panel is hidden, and the map lookup and Refresh
		// are skipped.
		if (Application.loadedLevelName != "Singleplayer menu") {
			var handlers = GetComponentsInChildren<ListHandler> (true);
			foreach (var handler in handlers)
				handler.Awake ();
			var maxAiHandlers = GetComponentsInChildren<ListHandlerMaxAiSP> (true);
			foreach (var maxAiHandler in maxAiHandlers)
				maxAiHandler.Awake ();
			gameObject.SetActive (false);
			return;
		}
        int i = 0;

        // Fixed child path to the container of map slots. A change in the hierarchy breaks this
        // lookup, and every child there needs a SingleplayerMapSlotSP.
        Transform t = transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(1);

        // Takes the first flagged slot only.
        for (i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).GetComponent<SingleplayerMapSlotSP>().setSelectedOnStart)
            {
                defaultUnlockedMap = t.GetChild(i).GetComponent<SingleplayerMapSlotSP>().mapName;
                break;
            }
        }
		// An enemy type already set elsewhere wins; otherwise the saved last enemy is used,
		// falling back to Zombies.
		if (string.IsNullOrEmpty (ConnectMenu.instance.enemyType)) {
			if (PlayerPrefs.HasKey ("LastSpEnemy")) {
				ConnectMenu.instance.enemyType = PlayerPrefs.GetString ("LastSpEnemy");
			} else {
				ConnectMenu.instance.enemyType = "Zombies";
			}
		}
        Refresh();
    }

    public void Refresh()
    {
        unlockedGameModes = new List<string>(0);
		// Seeds a map-unlock entry for every enemy and mode pair that lacks one. For example, the
		// key "ZombiesSpFind ObjectUnlockedMaps" starts as the default map. SingleplayerMapSlotSP
		// reads the same key built from the current enemy type and mode.
		foreach (var enemy in singlePlayerEnemys) {
			foreach (var sgm in singleplayerGameModes) {
				if (!PlayerPrefs.HasKey (enemy.name + sgm.name + "UnlockedMaps")) {
					PlayerPrefs.SetString (enemy.name + sgm.name + "UnlockedMaps", defaultUnlockedMap);
				}
			}
		}

		// First run for this enemy type: save the default mode and fill the mode list by hand,
		// since the saved mode string is not read back here; a saved enemy list still is.
		if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType+"UnlockedGameModes"))
        {
			PlayerPrefs.SetString(ConnectMenu.instance.enemyType+"UnlockedGameModes", defaultUnlockedMode);
            unlockedGameModes.Add("SpFind Object");

			// The enemy unlock list is one key shared by all enemy types. It is seeded only if
			// absent, otherwise read back.
			if (!PlayerPrefs.HasKey ("UnlockedEnemys")) {
				PlayerPrefs.SetString ("UnlockedEnemys", defaultUnlockedEnemy);
				unlockedEnemys.Add ("Zombies");
			} else {
				unlockedEnemys.AddRange (PlayerPrefs.GetString ("UnlockedEnemys").Split(";".ToCharArray()));
			}

        }
        else
        {
			// Because of the trailing ';', both lists also receive an empty entry from Split.
			foreach (var enemy in PlayerPrefs.GetString ("UnlockedEnemys").Split(";".ToCharArray())) {
				unlockedEnemys.Add (enemy);
			}
			foreach (var ugm in PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray()))
            {
                unlockedGameModes.Add(ugm);
            }

        }

		// Picks which mode button starts selected from the last saved mode. An unrecognised saved
		// value leaves the four flags as they were. With nothing saved, SpFind Object is saved and
		// selected.
		if (PlayerPrefs.HasKey ("LastSpMode")) {
			switch (PlayerPrefs.GetString ("LastSpMode")) {
			case "SpFind Object":
				spObjectButton.SetSelectedOnStart = true;
				spKillsButton.SetSelectedOnStart = false;
				spTimeButton.SetSelectedOnStart = false;
				spWaveButton.SetSelectedOnStart = false;
				break;
			case "SpKill a number of zombies":
				spObjectButton.SetSelectedOnStart = false;
				spKillsButton.SetSelectedOnStart = true;
				spTimeButton.SetSelectedOnStart = false;
				spWaveButton.SetSelectedOnStart = false;
				break;
			case "SpWave":
				spObjectButton.SetSelectedOnStart = false;
				spKillsButton.SetSelectedOnStart = false;
				spTimeButton.SetSelectedOnStart = false;
				spWaveButton.SetSelectedOnStart = true;
				break;
			case "SpTime":
				spObjectButton.SetSelectedOnStart = false;
				spKillsButton.SetSelectedOnStart = false;
				spTimeButton.SetSelectedOnStart = true;
				spWaveButton.SetSelectedOnStart = false;
				break;
			}
		} else {
			PlayerPrefs.SetString ("LastSpMode", "SpFind Object");
			spObjectButton.SetSelectedOnStart = true;
			spKillsButton.SetSelectedOnStart = false;
			spTimeButton.SetSelectedOnStart = false;
			spWaveButton.SetSelectedOnStart = false;
		}


		// Same restore for enemy buttons by array index. With nothing saved, Zombies is saved and
		// selected, and index 2's flag is left untouched.
		if (PlayerPrefs.HasKey ("LastSpEnemy")) {
			switch (PlayerPrefs.GetString ("LastSpEnemy")) {
			case "Humans":
				singlePlayerEnemys [1].button.GetComponent<MenuButton> ().SetSelectedOnStart = true;
				singlePlayerEnemys [0].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
				singlePlayerEnemys [2].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;

				break;
			case "Zombies":
				singlePlayerEnemys [0].button.GetComponent<MenuButton> ().SetSelectedOnStart = true;
				singlePlayerEnemys [1].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
				singlePlayerEnemys [2].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
				break;
			case "ImZombie":
				singlePlayerEnemys [0].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
				singlePlayerEnemys [1].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
				singlePlayerEnemys [2].button.GetComponent<MenuButton> ().SetSelectedOnStart = true;

				break;
			}
		} else {
			PlayerPrefs.SetString ("LastSpEnemy", "Zombies");
			singlePlayerEnemys [0].button.GetComponent<MenuButton> ().SetSelectedOnStart = true;
			singlePlayerEnemys [1].button.GetComponent<MenuButton> ().SetSelectedOnStart = false;
		}


		// Unlocked modes lose the padlock and get their button enabled, with a check only if that
		// button starts selected. Locked modes show a padlock, and their button's enabled state is
		// not changed here.
		foreach (SingleplayerGameMode gameMode in singleplayerGameModes)
        {
            if (unlockedGameModes.Contains(gameMode.name))
            {
                if (gameMode.button.GetComponent<MenuButton>().SetSelectedOnStart)
                {
                    gameMode.check.SetActive(true);
                }
                gameMode.padlock.SetActive(false);
                gameMode.button.GetComponent<MenuButton>().enabled = true;

            }
            else
            {
                gameMode.check.SetActive(false);
                gameMode.padlock.SetActive(true);
            }
        }
		// Same unlock display for enemy buttons, matched against unlockedEnemys.
		foreach (SingleplayerGameMode enemy in singlePlayerEnemys)
		{
			if (unlockedEnemys.Contains(enemy.name))
			{
				if (enemy.button.GetComponent<MenuButton>().SetSelectedOnStart)
				{
					enemy.check.SetActive(true);
				}
				enemy.padlock.SetActive(false);
				enemy.button.GetComponent<MenuButton>().enabled = true;

			}
			else
			{
				enemy.check.SetActive(false);
				enemy.padlock.SetActive(true);
			}
		}


		// The Zombies check can be set above from the saved last enemy while ConnectMenu holds
		// another type, so it is cleared in that case.
		if (ConnectMenu.instance.enemyType != "Zombies") {
			singlePlayerEnemys [0].check.SetActive (false);
		}

    }

    public void Start()
    {
        // Copies the starting numbers into ConnectMenu before any mode is chosen; maxAi is not set
        // at this point.
        SetMatchValuesInit();
    }

    public void SetScreen(SingleplayerCreateMenuScreens screen)
    {
        switch (screen)
        {
            case SingleplayerCreateMenuScreens.Main:
                Main.SetActive(true);
                Maps.SetActive(false);
                break;
            case SingleplayerCreateMenuScreens.Maps:
                Main.SetActive(false);
                Maps.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Integer twin of the enum overload: 0 shows Main, 1 shows Maps, and any other value changes
    /// nothing.
    /// </summary>
    public void SetScreen(int screen)
    {
        switch (screen)
        {
            case 0:
                Main.SetActive(true);
                Maps.SetActive(false);
                break;
            case 1:
                Main.SetActive(false);
                Maps.SetActive(true);
                break;
        }
    }
    

    /// <summary>
    /// Moves the check to the matching mode button even when that mode is locked. The mode is
    /// stored and its description switched only if it is in unlockedGameModes.
    /// </summary>
    public void SetGameMode(string gameMode)
    {
        foreach (SingleplayerGameMode sgm in singleplayerGameModes)
        {
            sgm.check.SetActive(sgm.name == gameMode);
        }
        foreach (string item in unlockedGameModes)
        {
            if (item == gameMode)
            {
                this.gameMode = gameMode;
                ConnectMenu.instance.gameMode = gameMode;
                // Leaves exactly one description active for a known mode; an unknown mode leaves
                // them as they were.
                switch (gameMode)
                {
                    case "SpFind Object":
                        FindObjectModText.SetActive(true);
                        GetNumberOfKillsModText.SetActive(false);
                        TimeModText.SetActive(false);
                        WaveModText.SetActive(false);
                        break;
                    case "SpKill a number of zombies":
                        FindObjectModText.SetActive(false);
                        GetNumberOfKillsModText.SetActive(true);
                        TimeModText.SetActive(false);
                        WaveModText.SetActive(false);
                        break;
                    case "SpTime":
                        FindObjectModText.SetActive(false);
                        GetNumberOfKillsModText.SetActive(false);
                        TimeModText.SetActive(true);
                        WaveModText.SetActive(false);
                        break;
                    case "SpWave":
                        FindObjectModText.SetActive(false);
                        GetNumberOfKillsModText.SetActive(false);
                        TimeModText.SetActive(false);
                        WaveModText.SetActive(true);
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Sets the enemy type without checking unlocks and moves the check. It does not save
	/// LastSpEnemy or call Refresh.
	/// </summary>
	public void SetEnemy(string enemy)
	{
		ConnectMenu.instance.enemyType = enemy;
		foreach (SingleplayerGameMode sgm in singlePlayerEnemys)
		{
			sgm.check.SetActive(enemy == sgm.name);
		}
	}

    /// <summary>
    /// int.Parse throws a FormatException if a field's text is not a whole number, such as empty
    /// text.
    /// </summary>
    void SetMatchValuesInit()
    {
        ConnectMenu.instance.objectsToFind = int.Parse(objectsToFindText.GetComponent<Text>().text);
		ConnectMenu.instance.zombiesToKill = int.Parse(zombiesToKillText.GetComponent<Text>().text);
        ConnectMenu.instance.MatchTime = int.Parse(matchTimeText.GetComponent<Text>().text);
    }

    /// <summary>
    /// In the menu scene only the current mode's field is read; for example, SpWave copies
    /// maxAiPerPlayerText into maxAi and leaves the rest. In any other scene all four fields are
    /// read.
    /// </summary>
    public void SetMatchValues()
    {
		if (Application.loadedLevelName == "Singleplayer menu") {
			switch (gameMode) {
			case "SpFind Object":
				ConnectMenu.instance.objectsToFind = int.Parse (objectsToFindText.GetComponent<Text> ().text);
				break;
			case "SpKill a number of zombies":
				ConnectMenu.instance.zombiesToKill = int.Parse (zombiesToKillText.GetComponent<Text> ().text);
				break;
			case "SpWave":
				ConnectMenu.instance.maxAi = int.Parse (maxAiPerPlayerText.GetComponent<Text> ().text);
				break;
			case "SpTime":
				ConnectMenu.instance.MatchTime = int.Parse (matchTimeText.GetComponent<Text> ().text);
				break;
			}
		} else {
			ConnectMenu.instance.objectsToFind = int.Parse (objectsToFindText.GetComponent<Text> ().text);
			ConnectMenu.instance.zombiesToKill = int.Parse (zombiesToKillText.GetComponent<Text> ().text);
			ConnectMenu.instance.maxAi = int.Parse (maxAiPerPlayerText.GetComponent<Text> ().text);
			ConnectMenu.instance.MatchTime = int.Parse (matchTimeText.GetComponent<Text> ().text);
		}
        
    }

    public enum SingleplayerCreateMenuScreens
    {
        Main,
        Maps
    }

    /// <summary>
    /// Ties a name, matched against the unlock lists and used in PlayerPrefs keys, to its button
    /// and its check and padlock markers.
    /// </summary>
    [System.Serializable]
    public class SingleplayerGameMode
    {
        public string name;
        public GameObject button;
        public GameObject check;
        public GameObject padlock;
    }
}
