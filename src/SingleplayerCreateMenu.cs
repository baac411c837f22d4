/*
 * Builds the single-player setup menu from saved PlayerPrefs and writes the player's choices into
 * ConnectMenu.instance. Awake finds the default map slot, fills in a missing enemy type from
 * "LastSpEnemy" or "Zombies", and then calls Initialize. Initialize seeds the unlock keys on a
 * first run, reads the semicolon-separated unlock lists, restores the last mode and enemy
 * selection on the MenuButtons, and shows a check mark or a padlock for each entry. UI callbacks
 * then switch screens, pick a mode or an enemy, and copy the numeric fields into match settings.
 * SetWeapons swaps the loadout for a fixed set and keeps the old one aside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DalvoMex.Utilities.Unity.Singleton;
using System.Linq;

public class SingleplayerCreateMenu : Singleton<SingleplayerCreateMenu> {

    private string defaultUnlockedMap;
    private string defaultUnlockedMode = "SpFind Object;";
    public string defaultUnlockedEnemy = "Zombies;";

    public List<string> unlockedGameModes = new List<string>();
    public List<string> unlockedEnemys = new List<string>();

    public string gameMode;
    public string selectedMap;

    public MenuButton spObjectButton;
    public MenuButton spKillsButton;
    public MenuButton spTimeButton;
    public MenuButton spWaveButton;

    //SCREENS
    public GameObject Main;
    public GameObject Maps;

    //MODS TEXT'S
    public GameObject FindObjectModText;
    public GameObject GetNumberOfKillsModText;
    public GameObject TimeModText;
    public GameObject WaveModText;

    //MOD VALUE'S
    public GameObject matchTimeText;
    public GameObject objectsToFindText;
    public GameObject zombiesToKillText;
    public GameObject maxAiPerPlayerText;


    //MENU
    public SingleplayerGameMode[] singleplayerGameModes;
    public SingleplayerGameMode[] singlePlayerEnemys;

    private void Awake() {

        int i = 0;

        Transform mapsContent;
        // This depends on the menu hierarchy, with the maps ScrollRect under the second child of
        // the second child.
        mapsContent = transform.GetChild(1).GetChild(1).GetComponentInChildren<ScrollRect>().content.transform;

        //Find default unlocked map
        for (i = 0; i < mapsContent.childCount; i++) {
            // The first slot flagged setSelectedOnStart supplies the default map. If no slot is
            // flagged, defaultUnlockedMap stays null.
            if (mapsContent.GetChild(i).GetComponent<SingleplayerMapSlot>() && mapsContent.GetChild(i).GetComponent<SingleplayerMapSlot>().setSelectedOnStart) {
                defaultUnlockedMap = mapsContent.GetChild(i).GetComponent<SingleplayerMapSlot>().mapName;
                break;
            }
        }

        // An enemy type already set on ConnectMenu is kept, and only an empty one is filled in.
        if (string.IsNullOrEmpty(ConnectMenu.instance.enemyType)) {
            if (PlayerPrefs.HasKey("LastSpEnemy")) {
                ConnectMenu.instance.enemyType = PlayerPrefs.GetString("LastSpEnemy");
            } else {
                ConnectMenu.instance.enemyType = "Zombies";
            }
        }

        Initialize();
    }

    public void Initialize() {

        unlockedGameModes = new List<string>();

        //If first time playing setup default unlocked for each gameMode and enemy
        foreach (var e in singlePlayerEnemys) {
            foreach (var gm in singleplayerGameModes) {
                // There is one key per enemy and mode pair, such as "Zombies" + "SpWave" +
                // "UnlockedMaps". A key is written only when it is absent, so saved unlocks are
                // never overwritten.
                if (!PlayerPrefs.HasKey(e.name + gm.name + "UnlockedMaps")) {
                    PlayerPrefs.SetString(e.name + gm.name + "UnlockedMaps", defaultUnlockedMap);
                }
            }
        }


        //If first time playing setup default unlocked gameMode's and enemy's
        if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType + "UnlockedGameModes")) {
            PlayerPrefs.SetString(ConnectMenu.instance.enemyType + "UnlockedGameModes", defaultUnlockedMode);

            unlockedGameModes.Add("SpFind Object");

            if (!PlayerPrefs.HasKey("UnlockedEnemys")) {
                PlayerPrefs.SetString("UnlockedEnemys", defaultUnlockedEnemy);

                unlockedEnemys.Add("Zombies");
            } else {
                unlockedEnemys.AddRange(PlayerPrefs.GetString("UnlockedEnemys").Split(";".ToCharArray()));
            }

        } else {
            foreach (string enemys in PlayerPrefs.GetString("UnlockedEnemys").Split(";".ToCharArray())) {
                unlockedEnemys.Add(enemys);
            }

            foreach (string gameModes in PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray())) {
                unlockedGameModes.Add(gameModes);
            }
        }

        //Check last selected gamemode and set selection
        if (PlayerPrefs.HasKey("LastSpMode")) {
            // A saved value that matches none of these cases leaves each button's
            // SetSelectedOnStart flag as it was.
            switch (PlayerPrefs.GetString("LastSpMode")) {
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
            PlayerPrefs.SetString("LastSpMode", "SpFind Object");

            spObjectButton.SetSelectedOnStart = true;
            spKillsButton.SetSelectedOnStart = false;
            spTimeButton.SetSelectedOnStart = false;
            spWaveButton.SetSelectedOnStart = false;
        }


        //Check last selected enemy and select it
        if (PlayerPrefs.HasKey("LastSpEnemy")) {
            switch (PlayerPrefs.GetString("LastSpEnemy")) {
                case "Humans":
                    // These cases assume singlePlayerEnemys is ordered Zombies, Humans, ImZombie,
                    // at indices 0, 1 and 2.
                    singlePlayerEnemys[1].button.GetComponent<MenuButton>().SetSelectedOnStart = true;
                    singlePlayerEnemys[0].button.GetComponent<MenuButton>().SetSelectedOnStart = false;
                    break;

                case "Zombies":
                    singlePlayerEnemys[0].button.GetComponent<MenuButton>().SetSelectedOnStart = true;
                    singlePlayerEnemys[1].button.GetComponent<MenuButton>().SetSelectedOnStart = false;
                    break;

                // ImZombie's button is at index 2, as in SingleplayerCreateMenuSP.
                case "ImZombie":
                    singlePlayerEnemys[0].button.GetComponent<MenuButton>().SetSelectedOnStart = false;
                    singlePlayerEnemys[1].button.GetComponent<MenuButton>().SetSelectedOnStart = false;
                    singlePlayerEnemys[2].button.GetComponent<MenuButton>().SetSelectedOnStart = true;
                    break;
            }

        } else {
            PlayerPrefs.SetString("LastSpEnemy", "Zombies");
            singlePlayerEnemys[0].button.GetComponent<MenuButton>().SetSelectedOnStart = true;
            singlePlayerEnemys[1].button.GetComponent<MenuButton>().SetSelectedOnStart = false;
        }


        //Check every gamemode if it's unlocked
        foreach (var gm in singleplayerGameModes) {
            // A mode shows its check only when it is both unlocked and flagged selected-on-start.
            // Locked modes get the padlock and a hidden check. Their MenuButton is not disabled
            // here, only enabled for unlocked ones.
            if (unlockedGameModes.Contains(gm.name)) {

                if (gm.button.GetComponent<MenuButton>().SetSelectedOnStart) {
                    gm.check.SetActive(true);
                }

                gm.padlock.SetActive(false);
                gm.button.GetComponent<MenuButton>().enabled = true;
            } else {
                gm.check.SetActive(false);
                gm.padlock.SetActive(true);
            }
        }

        //Check every enemy if it's unlocked
        foreach (var e in singlePlayerEnemys) {

            // Enemies follow the same unlock rule as game modes, matched against the names read
            // from "UnlockedEnemys".
            if (unlockedEnemys.Contains(e.name)) {

                if (e.button.GetComponent<MenuButton>().SetSelectedOnStart) {
                    e.check.SetActive(true);
                }

                e.padlock.SetActive(false);
                e.button.GetComponent<MenuButton>().enabled = true;
            } else {
                e.check.SetActive(false);
                e.padlock.SetActive(true);
            }
        }

        //If zombies is not selected, hide zombies check
        if (ConnectMenu.instance.enemyType != "Zombies") {
            singlePlayerEnemys[0].check.SetActive(false);
        }
    }


    public void Start() {
        // Start runs after Awake, so Initialize has already run by the time the field values are
        // parsed.
        SetMatchValuesInit(); // Set everything to standard.
    }

    public void SetWeapons() {
        List<Weapon> tmpList = new List<Weapon>();

        // IndexOf maps each loadout weapon to the matching GameWeapons element. A weapon missing
        // from GameWeapons gives -1, and the indexer then throws ArgumentOutOfRangeException.
        foreach (Weapon w in ConnectMenu.instance.Loadout) {
            tmpList.Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(w)]);
        }

        ConnectMenu.instance.oldLoadout = tmpList;

        // The new loadout is always GameWeapons[0..2], plus the old fourth slot when one existed.
        // An old loadout of 5 keeps only entry 3, and an old loadout of 3 ends with three weapons.
        ConnectMenu.instance.Loadout.Clear();
        ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[0]);
        ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[1]);
        ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[2]);
        
        if (tmpList.Count >= 4) {
            ConnectMenu.instance.Loadout.Add(tmpList[3]);
        }
    }

    public void SetScreen(SingleplayerCreateMenuScreens screen) {
        switch (screen) {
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
    /// Integer form of SetScreen: 0 shows Main, 1 shows Maps, and any other value changes nothing.
    /// </summary>
    public void SetScreen(int screen) {
        switch (screen) {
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

    public void SetGameMode(string gameMode) {

        //Visible game mode button "selection"
        foreach (SingleplayerGameMode g in singleplayerGameModes) {
            if (g.name == gameMode) {
                g.check.SetActive(true);
            } else {
                g.check.SetActive(false);
            }
        }

        //Check if the selected game mode is unlocked
        foreach (string unlocked in unlockedGameModes) {
            // The mode, its ConnectMenu setting and its description text change only when the name
            // is in unlockedGameModes. A locked pick keeps the previous mode.
            if (unlocked == gameMode) {

                this.gameMode = gameMode;
                ConnectMenu.instance.gameMode = gameMode;

                //Set descriptions
                switch (gameMode) {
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

    public void SetEnemy(string enemy) {
        // The enemy type is stored without any unlock test, and every entry's check mark is set to
        // match it.
        ConnectMenu.instance.enemyType = enemy;

        foreach (SingleplayerGameMode e in singlePlayerEnemys) {
            if (enemy == e.name) {
                e.check.SetActive(true);
            } else {
                e.check.SetActive(false);
            }
        }
    }

    private void SetMatchValuesInit() {
        // int.Parse throws FormatException if a field's text is not a whole number. maxAi is not
        // set here, only in SetMatchValues for "SpWave".
        ConnectMenu.instance.objectsToFind = int.Parse(objectsToFindText.GetComponent<Text>().text);
        ConnectMenu.instance.zombiesToKill = int.Parse(zombiesToKillText.GetComponent<Text>().text);
        ConnectMenu.instance.MatchTime = int.Parse(matchTimeText.GetComponent<Text>().text);
    }

    public void SetMatchValues() {

        // Only the field belonging to the current mode is parsed. A null or unknown gameMode falls
        // to default and changes nothing.
        switch (gameMode) {

            case "SpFind Object":
                ConnectMenu.instance.objectsToFind = int.Parse(objectsToFindText.GetComponent<Text>().text);
                break;

            case "SpKill a number of zombies":
                ConnectMenu.instance.zombiesToKill = int.Parse(zombiesToKillText.GetComponent<Text>().text);
                break;

            case "SpWave":
                ConnectMenu.instance.maxAi = int.Parse(maxAiPerPlayerText.GetComponent<Text>().text);
                break;

            case "SpTime":
                ConnectMenu.instance.MatchTime = int.Parse(matchTimeText.GetComponent<Text>().text);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// These values are the screens SetScreen can show.
    /// </summary>
    public enum SingleplayerCreateMenuScreens {
        Main,
        Maps
    } 

    [System.Serializable]
    public class SingleplayerGameMode {
        public string name;
        public GameObject button;
        public GameObject check;
        public GameObject padlock;
    }
}
