/*
 * Keeps the lobby state in one object that lives across scene loads. Start builds the weapon
 * loadout and the option lists. Update keeps the cached room list in step with Photon. CreateRoom
 * checks the loadout and room name, packs the match settings into room properties and asks Photon
 * to create the room. OnJoinedRoom reads the map name back from those properties, and LoadMap
 * loads that scene. CreateRoom saves the chosen loadout in oldLoadout, and OnLevelWasLoaded
 * restores it when a menu scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

//Shows the room menu
public class ConnectMenu : Photon.MonoBehaviour {
	public static string Password = string.Empty;
	public static string Password2 = string.Empty;

	[System.Serializable]
	public class AllMaps {
     public string mapName;
     public Texture2D mapPreview;
 }	

	[Space]
	[Header("Alte date")]
	public bool isRoomRestarting = false;
	public int MatchTime;
	public int zombiesToKill = 0;
	public int maxKills;
	public string enemyType;
	public int objectsToFind = 0;
	public int maxAi = 0;
	public int objectsToSpawn = 0;

	[Header("Default GameMode")]
	public string defaultGameMode = "Survival";

	[Space]
	[Header("Weapons")]
	public int maxLoadout = 8; 


	public static ConnectMenu instance;
	public float timer = 0f;
	public float redtimer = 0f;

	public GUISkin guiSKin;
	public Texture blackScreen;
	public Texture top;
	public Texture lockicon;
	public Texture btnTexture2;
	public Texture btnTexture3;
	public Texture fadeTexture0;
	public Texture tex;
	public string regionConnected;
	public string WEAPONSALLOW;
	
	public List<AllMaps> allMaps;

	public Dictionary<string,string> lastSpMatchDetail = new Dictionary<string,string>();

	int Kills;
	int Deaths;
	int GamePlays;


	public string newRoomName;
	string playerName;
	public string SearchRoom;
	public List<Weapon> Loadout = new List<Weapon>();
	public string Clan = string.Empty;
	public int maxPlayersIndex;
	public List<int> maxPlayersOptions = new List<int>();

	int once;
	int once2;
	public int roundDurationIndex;
	public List<int> timeOptions = new List<int>();
	public int selectedMap = 0;
    public static int playerdgameonce;
	public string gameMode;

	string servnamefix;
	int playersinpaco;

	Vector2 scroll;
	Vector2 mapScroll;
	int Players;
	public static string globalplayername;
	float fadeValue;
	int fadeDir;
	string roomexist = string.Empty;
	public string GameVersion = "1.0";
	int rooms;
	int onetimecode;
	public RoomInfo[] allRooms;
	bool createRoom;
	bool connectingToRoom;
	public static bool chooseserve;
	public GameObject Serverchoose;

	/// <summary>
	/// Shows the popup and starts the load without waiting, so the caller returns before the scene
	/// changes.
	/// </summary>
	public void LoadScene(string s) {
		Feedback.ShowPopup("Loading...", 100);
		SceneManager.LoadSceneAsync(s);
	}
		
	#region Unity Functions
	
	void Awake () {
		//Make this class static and only one class
		instance = this;
		// The object survives scene changes, so OnLevelWasLoaded and the Photon callbacks keep
		// reaching it from every later scene.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		#region Resource Download
		// downloadWeapons is a local set to false, so the block below runs on every Start.
		var downloadWeapons = false;

		if(!downloadWeapons) // Unless the option to download all weapons is on, add the start weapons.
		{
			for (var i = 0; i < GameResources.instance.GameWeapons.Count; i++)
			{
				if(GameResources.instance.GameWeapons[i].AddOnStart)
				{
					Loadout.Add(GameResources.instance.GameWeapons[i]);
				}
			}
		}

		// Adds each weapon whose index tag appears in the saved preset string, which defaults to
		// "[WEP3]". A preset of "[WEP0][WEP3]" adds weapons 0 and 3. The closing bracket stops
		// "[WEP1]" from matching "[WEP12]". A weapon that is both AddOnStart and in the preset is
		// added twice.
		for (var i = 0; i < GameResources.instance.GameWeapons.Count; i++)
		{
			if(PlayerPrefs.GetString("weaponPreset","[WEP3]").Contains("[WEP"+i+"]"))
			{ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[i]);}
		}
		#endregion
		#region PlayerPrefs
		if(playerdgameonce == 0)
		{
		GamePlays = PlayerPrefs.GetInt("GamePlays", 0);
		}
		// If the stored count is 4, this writes 5, and the read at the end of Start then sets
		// GamePlays to 5.
		PlayerPrefs.SetInt("GamePlays", GamePlays+1);//adds 1 to GamePlays
		#endregion
		#region Room & Connec
		//activate queue
		PhotonNetwork.isMessageQueueRunning = true;
		//get all room
		allRooms = PhotonNetwork.GetRoomList();
		//randomize names
		newRoomName = "Room " + UnityEngine.Random.Range(111,9999);
		playerName = "Player " + UnityEngine.Random.Range(111,9999);
		#endregion


		maxPlayersOptions.Add(2);
		maxPlayersOptions.Add(4);
		maxPlayersOptions.Add(6);
		maxPlayersOptions.Add(8);
		maxPlayersOptions.Add(10);
		maxPlayersOptions.Add(12);


		// maxPlayersIndex holds an index into maxPlayersOptions, not a count. Index 3 selects 8
		// players.
		maxPlayersIndex = maxPlayersOptions.IndexOf(maxPlayersOptions[3]);
		//set to zero
		selectedMap = 0;
		//set the round duration options
		timeOptions.Add(1);
		timeOptions.Add(5);
		timeOptions.Add(10);
		timeOptions.Add(15);
		timeOptions.Add(20);
		timeOptions.Add(40);
		timeOptions.Add(60);
		// roundDurationIndex likewise indexes timeOptions. Index 0 selects 1.
		roundDurationIndex = timeOptions.IndexOf(timeOptions[0]);
		//set map number
		selectedMap = 0;
		//set a gamemode at start
		gameMode = defaultGameMode;
		PlayerPrefs.SetString("LastMpMode",gameMode);
		//get the player name
		if(PlayerPrefs.HasKey("PlayerName"))
		{
			playerName = PlayerPrefs.GetString("PlayerName");
		}

		// This overwrites both the random name and the PlayerPrefs name with the account username.
		playerName = Authentication.instance.MyAccount.username;//Guest

		if(PlayerPrefs.HasKey("Kills"))
		{
			Kills = PlayerPrefs.GetInt("Kills");
		}
		
		if(PlayerPrefs.HasKey("Deaths"))
		{
			Deaths = PlayerPrefs.GetInt("Deaths");
		}

		GamePlays = PlayerPrefs.GetInt("GamePlays", 0);

		if(PlayerPrefs.HasKey("Clan"))
		{
			Clan = PlayerPrefs.GetString("Clan");
		}
		
	}
	
	void Update () {
		
		//get time
		float interval = 3.0f;
		float lastInterval = 0f;
		if(!PhotonNetwork.connected)
		{
		    if(Time.time - interval > lastInterval)
		   {
		        lastInterval = Time.time - Time.deltaTime;
		    }
		 
		    while(lastInterval < Time.time)
		   {
		        lastInterval += interval;
		    }
		}
		
		//get list of rooms if the number of rooms its different from the current one
		if(PhotonNetwork.connected)
		if(allRooms.Length != PhotonNetwork.GetRoomList().Length)
		{
			// Only the array lengths are compared. A change that leaves the room count the same
			// does not refresh allRooms.
			allRooms = PhotonNetwork.GetRoomList();
		}

	}

	#endregion
	
	
	#region Multiplayer Room Connection

	bool CheckRoomName(string s) 
	{
		RoomInfo[] c =PhotonNetwork.GetRoomList(); // get a list of roomInfo
		foreach (RoomInfo n in c) // foreach roomInfo in our list of rooms....
		{
			// Rooms are named "name: mode", for example "Room 512: Survival", so a name only
			// clashes with a room in the same game mode.
			if (n.name == (s+": "+gameMode)) // check the room name
		{
				Feedback.ClosePopup();
				Feedback.ShowPopup("Room name in use please choose another :(", 4.0f);
				return false;
			}
		}
		return true;
	}
	#region CreateRoom
	/// <summary>
	/// The checks run in order: a non-empty loadout, then a free name, then CheckPlayerNameAndRoom.
	/// That last step can replace a blank room name after the clash check has already passed.
	/// </summary>
	public void CreateRoom()
	{
		if(Loadout.Count == 0)
		{
			Feedback.ShowPopup("Select at least one weapon on your loadout before creating a match!", 6.0f);
			return;
		}

		if(!CheckRoomName(newRoomName))
		{
			return;
		}

		//Check player name and room name
		CheckPlayerNameAndRoom();
		
		// Only the keys listed in lobbyPropertyKeys are exposed to the lobby: map, duration, mode,
		// password and version. The remaining properties are read after joining.
		ExitGames.Client.Photon.Hashtable CP = new ExitGames.Client.Photon.Hashtable();
		// selectedMap and roundDurationIndex must be valid indexes into allMaps and timeOptions.
		// Index 0 stores a RoundDuration of 1.
		CP["MapName"] = allMaps[selectedMap].mapName;
		CP["RoundDuration"] = timeOptions[roundDurationIndex];
		CP["GameMode"] = gameMode;
		CP["Password"] = LobbyInterface.instance.MatchPassword.text;
		CP["Version"] = VersionChecker.instance.currentVersion;
		CP["ObjectsToSpawn"] = objectsToSpawn;
		CP["MaxAiPerPlayer"] = maxAi;
		CP["MaxKills"] = maxKills;

		// compile a list of keys for us to copy to corners of hashtable...
		string[] lobbyPropertyKeys = new string[] { "MapName", "RoundDuration", "GameMode", "Password", "Version" };

		//Save setting in room info
		RoomOptions roomOptions = new RoomOptions()
		{ maxPlayers = (byte)maxPlayersOptions[maxPlayersIndex], isOpen = true, isVisible = true, customRoomProperties = CP, customRoomPropertiesForLobby = lobbyPropertyKeys}; 
		
		// Survival replaces the loadout with weapons 0, 1 and 2, plus the fourth chosen weapon if
		// there is one. A loadout of [A,B,C,D,E] becomes [W0,W1,W2,D]. Each Loadout entry must be
		// in GameWeapons, because IndexOf returns -1 for anything missing.
		if(gameMode == "Survival")
		{
			List<Weapon> loadoutCopy = new List<Weapon>();
			foreach(var w in ConnectMenu.instance.Loadout)
			{ loadoutCopy.Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(w)]); }

			// OnLevelWasLoaded reads this to restore the player's own loadout when a menu scene
			// loads.
			ConnectMenu.instance.oldLoadout = loadoutCopy;
			//spawn default gun
			//spawn the second slot default
			//spawn grenades
			//give abilitie for the last weapon
			ConnectMenu.instance.Loadout.Clear();
			ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[0]); // default
			ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[1]); // default 2
			ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[2]); //grenade

			if(loadoutCopy.Count >= 4)
			{
				ConnectMenu.instance.Loadout.Add(loadoutCopy[3]); // Ability
			}
		}
		else
		{
			// Other modes keep Loadout as it is but still save a copy, so the restore step runs
			// for every mode.
			List<Weapon> loadoutCopy = new List<Weapon>();

			foreach(var w in ConnectMenu.instance.Loadout)
			{ loadoutCopy.Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(w)]); }

			ConnectMenu.instance.oldLoadout = loadoutCopy;
		}

			// The name gets the same ": mode" suffix that CheckRoomName tests for.
			PhotonNetwork.CreateRoom(newRoomName + ": " + gameMode, roomOptions, null);	//Create the room
			Feedback.ShowPopup("LOADING", 1000f);

	}
	#endregion
	#endregion
	
	/// <summary>
	/// This draws nothing until connectingToRoom is set. Alpha rises by 15 per second, clamped to
	/// 1, so the screen is fully black after about a fifteenth of a second. GUI.DrawTexture only
	/// works while OnGUI is running.
	/// </summary>
	private void FadeScreen () {
		if(connectingToRoom)
		{	
			//Fade out menu
			fadeDir = 1;
			fadeValue += fadeDir * 15 * Time.deltaTime;
			fadeValue = Mathf.Clamp01(fadeValue);//Fade in/out gui level

			//Fade effect	 
			GUI.color = new Color( 1, 1, 1, fadeValue );
			GUI.DrawTexture
			(new Rect( 0, 0, Screen.width, Screen.height  ),
			blackScreen); 
    			
			GUI.color = Color.white;
		}		
	}

	#region Routines
	
	IEnumerator LoadMap(string sceneName) {
		connectingToRoom = true;
		// Stopping the queue holds incoming Photon messages, so they are not dispatched during the
		// one-second wait and the scene load.
		PhotonNetwork.isMessageQueueRunning = false;	

		//Wait for next frame..
		fadeDir = 1;
		yield return new WaitForSeconds(1f);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		//Proceed to next level..
		AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
		yield return async;
	}
	
	#endregion
	
	#region Player Name
	//Check the player name
	void CheckPlayerNameAndRoom()
	{
		// A non-guest username keeps only the part before '@', so "abc@def" becomes "abc".
		if(Authentication.instance.MyAccount.IsGuest)
		{
			playerName = Authentication.instance.MyAccount.username;
		}
		else
			playerName = Authentication.instance.MyAccount.username.Split('@')[0];

		//Get the player name..

		string nameWithoutSpaces = playerName.Replace(" ", string.Empty);
		//Replace string to name and remove spaces and blank writing
		if(nameWithoutSpaces == string.Empty)
		{
			playerName = "Player" + UnityEngine.Random.Range(111 , 999);
		}
		// A clan made only of spaces is reset to empty.
		string clanWithoutSpaces = Clan.Replace(" ", string.Empty);
		if(clanWithoutSpaces == string.Empty)
		{
			Clan = string.Empty;
		}
		string roomNameWithoutSpaces = newRoomName.Replace(" ", string.Empty);
		if(roomNameWithoutSpaces == string.Empty)
		{
			newRoomName = "Room Name "  + UnityEngine.Random.Range(111 , 999);
		}

		// This is set last, so Photon receives the name after it has been cleaned up.
		PhotonNetwork.player.NickName = playerName;
	}
	#endregion
	
	#region Created/Joined Callbacks
	
	void OnJoinedRoom()
	{
		Feedback.ShowPopup("LOADING", 10f); // LOADING
		connectingToRoom = true;
		// The MapName property is used as a scene name, so every mapName in allMaps must match a
		// scene that can be loaded.
		StartCoroutine(LoadMap((string)PhotonNetwork.room.customProperties["MapName"]));	//load the scene..
	}

	void OnJoinedLobby()
	{
	}
	
	void OnLeftRoom()
	{
		Debug.Log("Left room");
		// The values in maxPlayersOptions are distinct, so this gives back the same index.
		maxPlayersIndex = maxPlayersOptions.IndexOf(maxPlayersOptions[maxPlayersIndex]);
	}

	public void OnLevelWasLoaded(int id)
	{
		Feedback.ClosePopup();
		// Scenes named LOGIN and Main count as the lobby. They refresh the lobby screen, push
		// progress and restore the saved loadout.
		if( SceneManager.GetActiveScene().name == "LOGIN" || SceneManager.GetActiveScene().name == "Main")
		{
			Settings.instance.IsInGame = false;

			//Set sidebox position in the lobby
			Feedback.ClosePopup();
			if(LobbyInterface.instance)
			{
				LobbyInterface.instance.Feed();
				LobbyInterface.instance.SetScreen(1);
			}
			MenuButtonHandler.instance.ActiveButtons.Clear();

			Authentication.instance.PushProgress();
		// Each saved weapon is looked up again in GameWeapons. Clearing oldLoadout afterwards
		// stops a later menu load from restoring it a second time.
		if(oldLoadout.Count != 0)
		{
			List<Weapon> restoredLoadout = new List<Weapon>();
			foreach(var w in oldLoadout)
			{ restoredLoadout.Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(w)]); }
			Loadout = restoredLoadout;
			oldLoadout.Clear();
		}
		}
		else if(SceneManager.GetActiveScene().name == "Singleplayer menu")
		{
			if(oldLoadout.Count != 0)
			{
				List<Weapon> restoredLoadout = new List<Weapon>();
				foreach(var w in oldLoadout)
				{ restoredLoadout.Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(w)]); }
				Loadout = restoredLoadout;
				oldLoadout.Clear();
			}
		}
		else // Load the level inside multiplayer
		{
			// Any scene that is not one of the named menus counts as being in a match.
			Settings.instance.IsInGame = true;
		}

		// Settings are applied after every scene load, whichever branch ran.
		Settings.instance.ApplyFeedback();
		Settings.instance.OnStart();
	}

	public List<Weapon> oldLoadout;

	void OnPhotonJoinRoomFailed()
	{
		print("Failed on connecting to room");
		connectingToRoom = false;
	}
	
	void OnPhotonCreateRoomFailed()
	{
		print("Failed on creating room");
		connectingToRoom = false;		
	}

	void OnPhotonPlayerConnected()
	{
		print("Player connected");
	}
	
	/// <summary>
	/// On connecting, any current room is left and the Main scene is loaded.
	/// </summary>
	void OnConnectedToPhoton()
	{
		if(PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom(true);
		}
		connectingToRoom = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");

	}
	void OnDisconnectedFromPhoton ()
	{
		if(PhotonNetwork.room != null)
		{
			// The player object is destroyed only when both the menu instance and its Player
			// exist.
			if(RoomMultiplayerMenu.instance != null)
			if(RoomMultiplayerMenu.instance.Player != null)
			{
				PhotonNetwork.Destroy(RoomMultiplayerMenu.instance.Player);
			}
		}
	}	
	#endregion
}
