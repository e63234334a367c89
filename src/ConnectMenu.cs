/*
 * Runs the pre-game menu as three screens (main menu, player profile, room connection), and each
 * OnGUI pass draws the screen for the current m_state. Awake creates a persistent global manager
 * once per process, guarded by a static flag, and starts a login. Update watches connectingProfile
 * and GlobalManager.Instance.isLoggedIn to move to the profile screen once login finishes, and
 * keeps retrying the Photon connection while offline. On the connect screen the player joins a
 * listed room or creates one, with map, round duration and game mode sent as room properties.
 * OnJoinedRoom then reads the map name back and loads that scene after a one-second fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ConnectMenu.
/// Épület amiben a online kapcsolódási részét kezeljük a zombinak
/// </summary>
public class ConnectMenu : Photon.MonoBehaviour 
{
	/// <summary>
	/// The screens OnGUI switches between; only ChangeState assigns the current one.
	/// </summary>
	private enum eMainMenuState 
	{
		MAIN_MENU = 0,
		PLAYER_PROFILE,
		CONNECT
	};


    /// <summary>
    /// One selectable map. mapName is stored as the MapName room property, and OnJoinedRoom passes
    /// that value to LoadMap as the scene to load.
    /// </summary>
    [System.Serializable]
    public class AllMaps
    {
        public string mapName;
        public Texture2D mapPreview;
    }
	
	eMainMenuState m_state = eMainMenuState.MAIN_MENU;
	public GameObject GlobalManagerPrefab = null;
	/// <summary>
	/// Static, so it outlives this menu across scene loads just like the DontDestroyOnLoad object
	/// it points to, and Awake never creates a second manager.
	/// </summary>
	private static GameObject s_GlobalManager = null;

	public GUISkin guiSKin;
	public Texture blackScreen;

    //Skin elemek
    public Texture2D unityGalraTixBanner;
    public Texture2D unityBlackScreen;
    public Texture2D unityGalraTixCropped;
    public Texture2D unityGameBanner;
    public GUIStyle unityGalraTixStyle;
    public Texture2D idNetLogoSmall;
    public Texture2D idNetLogo;
    public Texture2D y8Logo;
    public GUIStyle idNetLogoStyle;
    public GUIStyle y8LogoStyle;



	/// <summary>
	/// Needs at least one entry before the create-room form opens, because that form indexes
	/// allMaps[selectedMap] directly with selectedMap starting at 0.
	/// </summary>
	public List<AllMaps> allMaps;
	string playerName;
	int maxPlayers;
	int selectedMap;
	[System.NonSerialized]
	public int roundDuration = 600;//masodpercbe
	string gameMode;
	Vector2 scroll;
	Vector2 mapScroll;

	float fadeValue;
	int fadeDir;

	/// <summary>
	/// Refreshed every frame in Update while connected; ShowConnectMenu draws one row per entry.
	/// </summary>
	RoomInfo[] allRooms;
	/// <summary>
	/// Time at which the next connection attempt is due; Update moves it forward three seconds
	/// after each attempt.
	/// </summary>
	float lastConnectTime = 0f;
	/// <summary>
	/// Switches the connect screen between the room list (false) and the create-room form (true).
	/// </summary>
	bool createRoom = false;
	/// <summary>
	/// Set while a join, create or scene load is under way, which makes FadeScreen draw the black
	/// overlay; failure, leave and connect callbacks clear it.
	/// </summary>
	bool connectingToRoom = false;

	float galratixTimer;
	float GAME_DRAW_GALRATIX_TIMER = 5f;

	/// <summary>
	/// Static, so only the first ConnectMenu in the process takes the first-run path; later
	/// instances restore login state from GlobalManager.Instance instead.
	/// </summary>
	private static bool firstInit = true;
	/// <summary>
	/// Set by TryRegisterOrLogin and cleared by Update once the login result arrives, so the
	/// profile switch happens only once per attempt.
	/// </summary>
	private bool connectingProfile = false;

	private void Awake()
	{
		// First run sets up the manager and logs in automatically. Later runs, when the menu scene
		// is loaded again, reuse the existing session or retry the login silently.
		if (firstInit)
		{
			firstInit = false;
			
			// Reset the galratix timer
			galratixTimer = GAME_DRAW_GALRATIX_TIMER;
			
			// Create a global manager
			if (s_GlobalManager == null)
            {
                // DontDestroyOnLoad keeps the manager, and so GlobalManager.Instance, alive
                // through the LoadLevel call in LoadMap.
                s_GlobalManager = Instantiate(GlobalManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                DontDestroyOnLoad(s_GlobalManager);
			}
			
			Idnet.I.Initialize("YOUR_IDNET_APP_ID", true);
			
			ChangeState(eMainMenuState.MAIN_MENU);
			
			// If playing from Unity, autologin the registered username
			TryRegisterOrLogin(true, true);
		}
		else
		{
            // Restores the name kept by the manager, so a returning player lands on the profile
            // screen without logging in again.
            playerName = GlobalManager.Instance.PlayerName;
			if (GlobalManager.Instance.isLoggedIn)
			{
                ChangeState(eMainMenuState.PLAYER_PROFILE);
			}
			else
			{
                ChangeState(eMainMenuState.MAIN_MENU);
				
				// If playing from Unity, autologin the registered username
				TryRegisterOrLogin(true, false);
			}
		}
	}

	void Start () 
	{
		// LoadMap pauses Photon's message queue before switching scenes, so it has to be switched
		// back on whenever this menu starts.
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.autoJoinLobby = true;
		allRooms = PhotonNetwork.GetRoomList ();
		// Random.Range with int bounds excludes the maximum, so this gives names such as "Room
		// Name 512", from 111 to 998.
		newRoomName = "Room Name " + Random.Range (111,999);
		// The list starts empty on each instance and Start runs once per instance, so the four
		// choices are never added twice; index 2 makes 12 players the default.
		maxPlayersOptions.Add (4);
		maxPlayersOptions.Add (8);
		maxPlayersOptions.Add (12);
		maxPlayersOptions.Add (16);
		maxPlayers = maxPlayersOptions[2];
		selectedMap = 0;
		if (roundDuration == 0)
		{
			roundDuration = 600;
		}
		gameMode = "TDM";
		Screen.lockCursor = false;
	}

    public void DelayLoadData()
    {
        GlobalManager.Instance.LoadData();
    }

	void Update ()
	{
		// The login coroutine started by TryRegisterOrLogin finishes asynchronously, so completion
		// is polled here each frame rather than handled in a callback.
		if (connectingProfile && GlobalManager.Instance.isLoggedIn)
		{
            Debug.Log("yolo");
			connectingProfile = false;
			playerName = GlobalManager.Instance.PlayerName;
			GlobalManager.Instance.LoadData(true);
            // Invoke calls DelayLoadData by name one second later, which runs LoadData a second
            // time without the argument.
            Invoke("DelayLoadData", 1);
			ChangeState(eMainMenuState.PLAYER_PROFILE);
			
			if (Idnet.User.LoggedIn())
			{
				GlobalManager.UnlockAchievement("Come online");
			}

            
		}

        // Outside the main menu, keeps the shown name in step with the Idnet nickname if the
        // signed-in account changes.
        if(m_state != eMainMenuState.MAIN_MENU && !connectingProfile && GlobalManager.Instance.isLoggedIn &&
           Idnet.User.LoggedIn() && GlobalManager.Instance.PlayerName != Idnet.User.Current.Nickname)
        {
            GlobalManager.Instance.PlayerName = Idnet.User.Current.Nickname;
            playerName = GlobalManager.Instance.PlayerName;

            GlobalManager.Instance.LoadData();

            if (Idnet.User.LoggedIn())
            {
                GlobalManager.UnlockAchievement("Come online");
            }

        }

		// A kozbenso informaciok mutatasa
		if (infoTimer > 0f)
		{
			// Unscaled time lets the message expire even when Time.timeScale is zero.
			infoTimer -= Time.unscaledDeltaTime;
			if (infoTimer <= 0f)
			{
				infoLabel = string.Empty;
				infoTimer = 0f;
			}
		}

		//criando uma unica instancia de connectar!
		float delay = 3.0f;
		
		// Retry throttle, for example: Time.time = 10 and lastConnectTime = 0 is more than 3 s
		// behind, so it resets to about 9.98; the loop connects once and moves it to 12.98, so the
		// next attempt waits until then.
		if (!PhotonNetwork.connected){
			if (Time.time - delay > lastConnectTime){
				lastConnectTime = Time.time - Time.deltaTime;
			}
			
			while (lastConnectTime < Time.time){
				// The region is set before every attempt. The version string separates clients,
				// since Photon only matches players that send the same version.
				PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.eu;
				PhotonNetwork.ConnectUsingSettings("v0.1.1");
				lastConnectTime += delay;
			}
		}
		if (PhotonNetwork.connected)
		{
			allRooms = PhotonNetwork.GetRoomList ();
		}
	}
	
	void OnGUI ()
	{
		GUI.skin = guiSKin;
		GUI.color = Color.white;
		GUI.depth = 2;
		
		// Height is derived from screen width (× 0.6865) so the backdrop keeps its aspect ratio
		// instead of stretching to the screen height.
		GUI.DrawTexture (new Rect(0.0f, 0.0f, Screen.width * 1.00f, Screen.width * 0.6865f), unityBlackScreen);
		
		//Áttűnés
		OnGUIUpdateFade();
		
		if (m_state == eMainMenuState.MAIN_MENU) 
		{
            // 450/640 ≈ 0.703 of the screen width, centred by offsetting half that width from the
            // middle; the height is a third of the width.
            float width = 450.0f / 640.0f;
            GUI.DrawTexture(new Rect((Screen.width * (0.5f - (width * 0.5f))), (Screen.height * 0.01f), Screen.width * width, (Screen.width * width) * 0.33333f), unityGameBanner);
		}

		switch (m_state)
		{
		case eMainMenuState.MAIN_MENU:
			OnGUIMainMenuState();
			break;

		
		case eMainMenuState.PLAYER_PROFILE:
			OnGUIPlayerProfileState();
			break;
		case eMainMenuState.CONNECT:
			OnGUIConnectState();
			break;
		}
	}
	
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	void ChangeState(eMainMenuState state)
	{
		m_state = state;
	}

	float guiAlpha = 1;

	/// <summary>
	/// While guiAlpha is below 1 it rises 0.5 per second (0 to 1 in two seconds) and sets the alpha
	/// of GUI.color for the rest of this OnGUI pass; otherwise it forces alpha back to opaque.
	/// </summary>
	private void OnGUIUpdateFade()
	{
		if (guiAlpha < 1)
		{
			guiAlpha += Time.deltaTime * 0.5f;
			guiAlpha = Mathf.Clamp(guiAlpha, 0, 1);
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);
		}
		else
		{
			if (GUI.color.a < 1)
            {
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
			}
		}
	}

	/// <summary>
	/// Message shown at the bottom of the profile screen; Update empties it when infoTimer runs
	/// out.
	/// </summary>
	public string infoLabel = string.Empty;
	public float infoTimer = 0f;

	private void OnGUIMainMenuState()
    {

        if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.75f, Screen.width * 0.43243f * 0.5f, Screen.width * 0.43243f * 0.5f * 0.45f), "", idNetLogoStyle))
        {
            Application.OpenURL("https://www.id.net/");
        }

        if (GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.75f, Screen.width * 0.55243f * 0.3f, Screen.width * 0.55243f * 0.3f * 0.632f), "", y8LogoStyle))
        {
            Application.OpenURL("http://www.y8.com/");
        }


        // Returns while the Idnet GUI shows a titled window through GUILayout, so the login
        // buttons do not overlap it; the two logo links above are still drawn.
        if (Idnet.I.Gui.Cfsm != null && Idnet.I.Gui.Cfsm.ActiveState != null && Idnet.I.Gui.Cfsm.ActiveState.Title.Length > 0 && Idnet.I.Gui.useGUILayout)
        {
            // Don't show the menu when the beginig lablel is shown
            return;
        }
        // Fractions of the screen size. On a 1280×720 screen a button is 250 px wide and 75 px
        // tall with a gap of 18.75 px, so rows start at y = 288 and step by 93.75.
        float width = 0.1953125f;
        float height = 0.104167f;
        float spaceY = 0.02604167f;
        height *= Screen.height;
        spaceY *= Screen.height;

        // Logolás button
        int btnIndex = 0;
		if (GUI.Button (new Rect(Screen.width*0.5f-(Screen.width*width)*0.5f,Screen.height*0.4f + btnIndex*(height + spaceY),Screen.width * width, height), "Login"))
		{
            TryRegisterOrLogin(true, false);
		}

        btnIndex = 1;

        // Small logo drawn just above the Register button, in row 1.
        GUI.DrawTexture(new Rect(Screen.width * 0.469732f, Screen.height * 0.38f, Screen.width * 0.08648f * 0.7f, Screen.width * 0.08648f * 0.7f * 0.45f), idNetLogoSmall);

        if (GUI.Button(new Rect(Screen.width*0.5f-(Screen.width*width)*0.5f,Screen.height*0.4f + btnIndex*(height + spaceY),Screen.width * width, height), "Register"))
		{
            TryRegisterOrLogin(true, false, true);
		}
	
		btnIndex = 2;

		if (GUI.Button (new Rect(Screen.width*0.5f-(Screen.width*width)*0.5f,Screen.height*0.4f + btnIndex*(height + spaceY),Screen.width * width, height), "Play as Guest"))
		{
			// Guest play goes through the same registration request, only with idnet set to false.
			TryRegisterOrLogin (false);
		}
		btnIndex++;
	}
	
	private void OnGUIPlayerProfileState()
    {

        // While the Idnet window is up, only a smaller logo is drawn and the profile controls are
        // hidden.
        if (Idnet.I.Gui.Cfsm != null && Idnet.I.Gui.Cfsm.ActiveState != null && Idnet.I.Gui.Cfsm.ActiveState.Title.Length > 0 && Idnet.I.Gui.useGUILayout)
        {
            // Don't show the menu when the beginig lablel is shown
            float smallWidth = 0.252972f;
            // A jatek logoja középen felülre
            if (GUI.Button(new Rect(Screen.width * (0.5f - smallWidth * 0.5f), Screen.height * 0.03f, Screen.width * smallWidth, Screen.width * smallWidth * 0.3179f), "", unityGalraTixStyle))
            {
            }
            return;
        }
        float width2 = 0.42162f;
        // A jatek logoja középen felülre
        if (GUI.Button(new Rect(Screen.width * (0.5f - width2 * 0.5f), Screen.height * 0.03f, Screen.width * width2, Screen.width * width2 * 0.3179f), "", unityGalraTixStyle))
        {
        }

        // GUI.skin.label is shared by every label drawn with this skin, so its size and alignment
        // are saved here and restored after the two profile lines.
        int oldLabelSize = GUI.skin.label.fontSize;
        TextAnchor oldAlignment = GUI.skin.label.alignment;

        GUI.skin.label.fontSize = 20;
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        // Felhasználói név kiirása, balra a képen
        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.19f, Screen.width * 0.2f, Screen.height * 0.05f), "Welcome " + playerName);
        // Legjobb eredmények kiirása
        GUI.skin.label.fontSize = 20;
        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.2f, Screen.height * 0.05f), "Score: " + GlobalManager.Instance.TotalKills);

        GUI.skin.label.fontSize = oldLabelSize;
        GUI.skin.label.alignment = oldAlignment;

        float width = 0.1953125f;
		float height = 0.104167f;
		float spaceY = 0.02604167f;

		height *= Screen.height;
		spaceY *= Screen.height;


		// connect to rooms button
		int btnIndex = 0;
		// Right-hand column: buttons end at 90% of the screen width and step down by row index.
		if ( GUI.Button (new Rect(Screen.width * 0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Continue") )
		{
			ChangeState (eMainMenuState.CONNECT);
		}
		btnIndex++;
		
		// Achievements
		if ( GUI.Button (new Rect(Screen.width * 0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Achievements") )
		{
			// Achievements need an Idnet login; without one a message shows for five seconds
			// instead.
			if (!Idnet.User.LoggedIn())
			{
				infoLabel = "You need to log in to ID.net in order to access achievements.";
				infoTimer = 5.0f;
			}
			else
			{
				Idnet.I.ListAchievements();
			}
		}
		btnIndex++;

		// Log out
		if ( GUI.Button (new Rect(Screen.width*0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Log out") )
		{
			GlobalManager.Instance.LogOut();
			ChangeState (eMainMenuState.MAIN_MENU);
		}
		btnIndex++;

		// Row counter for the left column. When not logged in, Submit Score takes row 1 and
		// Leaderboard moves to row 2; when logged in, Leaderboard sits in row 1.
		int skipButton = 0;

		if (!Idnet.User.LoggedIn())
		{
			if ( GUI.Button (new Rect(Screen.width*0.29f - Screen.width * width,Screen.height*0.2f + (1+skipButton)*(height + spaceY),Screen.width*width,height), "Submit Score") )
			{
				// The callback only logs the nickname on success; the profile switch itself comes
				// from Update's name-sync check.
				Idnet.I.LoginRegister(true, delegate(System.Exception loginRegisterException)
				    {
						if (Idnet.User.LoggedIn())
						{
							Debug.Log("User logged in: Nickname " + Idnet.User.Current.Nickname);
						}
					});
			}
			skipButton++;
			
		}


		// Display leaderboard
		if (GUI.Button (new Rect(Screen.width*0.29f - Screen.width * width,Screen.height*0.2f + (1+skipButton)*(height + spaceY),Screen.width*width,height), "Leaderboard") )
		{
			Idnet.I.Leaderboard();
		}
		skipButton++;



		if (infoLabel.Length > 0)
		{
			GUI.Label(new Rect(Screen.width * 0.25f,Screen.height * 0.85f,Screen.width * 0.5f,Screen.height * 0.1f), infoLabel);
		}

	}
	
	private void OnGUIConnectState()
	{

		float widthConnect = 0.42162f;
		// A jatek logoja középen felülre
		if (GUI.Button(new Rect(Screen.width * (0.5f-widthConnect * 0.5f), Screen.height * 0.03f, Screen.width * widthConnect, Screen.width * widthConnect *0.3179f), "", unityGalraTixStyle))
		{
		}
		
		float width = 0.1953125f;
		float height = 0.104167f;
		float spaceY = 0.02604167f;
		
		height *= Screen.height;
		spaceY *= Screen.height;
		
		int btnIndex = 0;
		// The first press opens the create form; in form mode the same slot becomes Continue,
		// which actually creates the room.
		if (!createRoom) 
		{
			if ( GUI.Button (new Rect(Screen.width*0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Create Room") )
			{
				createRoom = true;
				CheckPlayerNameAndRoom();
			}
		}
		else
		{
			if ( GUI.Button (new Rect(Screen.width*0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Continue") )
			{
				// Fills in a blank player name or room name before they are used.
				CheckPlayerNameAndRoom();

				PhotonNetwork.player.name = playerName;

                ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable();
                // These three keys are also listed in customRoomPropertiesForLobby, which lets
                // lobby RoomInfo entries carry MapName and GameMode for the room list to show.
                customProps["MapName"] = allMaps[selectedMap].mapName;
                customProps["RoundDuration"] = roundDuration;
                customProps["GameMode"] = gameMode;

                string[] customLobbyProps = new string[] {"MapName", "RoundDuration", "GameMode"};

				RoomOptions roomOptions = new RoomOptions ();
				roomOptions.isVisible = true;
				roomOptions.isOpen = true;
				// The byte cast fits, because the choices only go up to 16.
				roomOptions.maxPlayers = (byte)maxPlayers;
                roomOptions.customRoomProperties = customProps;
                roomOptions.customRoomPropertiesForLobby = customLobbyProps;

				// In Photon, creating a room also joins it, so success ends in OnJoinedRoom and
				// the map load.
				PhotonNetwork.CreateRoom (newRoomName, roomOptions, null);
				
			}
		}
		btnIndex++;
		
		// Back goes from the form to the room list, then from the list to the profile screen.
		if ( GUI.Button (new Rect(Screen.width*0.9f - Screen.width * width,Screen.height*0.2f + btnIndex*(height + spaceY),Screen.width*width,height), "Back") )
		{
			// back button :))
			if (createRoom)
			{
				createRoom = false;
			}
			else
			{
                ChangeState(eMainMenuState.PLAYER_PROFILE);
			}
		}
		btnIndex++;


		// GUI.enabled stays set for the rest of this pass, greying out the room list and join
		// buttons while offline.
		if (!PhotonNetwork.connected)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}

		// The area has a fixed size in pixels (500×330), unlike the scaled buttons around it.
		GUILayout.BeginArea (new Rect(Screen.width*0.1f,Screen.height*0.20f,500,330));

		ShowConnectMenu ();

		GUILayout.EndArea ();

		if (!PhotonNetwork.connected)
		{
			GUI.color = Color.white;
			GUI.Box (new Rect(Screen.width/2-75,Screen.height/2-15,150,30),"Connecting...");
		}

		// Drawn last so the loading overlay covers everything else on the screen.
		FadeScreen ();
	}

	List<int> maxPlayersOptions = new List<int>();
	private void ShowConnectMenu()
	{
		GUILayout.Space(10f);
		
		if (!createRoom)
		{
			scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(480), GUILayout.Height(280));
			// Each row shows name, map and "mode players/max", e.g. "TDM 3/12", with a join
			// button.
			foreach (RoomInfo roomInfo in allRooms)
			{
				if (allRooms.Length > 0)
				{
					GUILayout.BeginHorizontal ("box");
					GUILayout.Label (roomInfo.name,GUILayout.Width(160));
                    GUILayout.Label((string)roomInfo.customProperties["MapName"], GUILayout.Width(105));
                    // Rooms created without a GameMode property show an empty mode instead of
                    // failing the cast.
                    string gameMode = roomInfo.customProperties.ContainsKey("GameMode") ? (string)roomInfo.customProperties["GameMode"] : string.Empty;
                    GUILayout.Label(gameMode + " " + roomInfo.playerCount + "/" + roomInfo.maxPlayers, GUILayout.Width(80));
		            GUILayout.FlexibleSpace();
		            if (GUILayout.Button ("Join Room",GUILayout.Width(100)))
		            {
			            // connectingToRoom starts the black fade while the join request is
			            // pending.
			            PhotonNetwork.JoinRoom (roomInfo.name);
			            PhotonNetwork.playerName = playerName;
			            connectingToRoom = true;
						CheckPlayerNameAndRoom();
		            }
							GUILayout.EndHorizontal();
						}
			}
						if (allRooms.Length == 0)
						{
							GUILayout.Label ("No rooms created...");
						}
			GUILayout.EndScrollView();
		}
			else
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Room Name: ",GUILayout.Width(130));
				// Room names are capped at 15 characters by the text field.
				newRoomName = GUILayout.TextField (newRoomName,15,GUILayout.Height(25));
				GUILayout.EndHorizontal();
				GUILayout.Space(5f);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label("Max Players: ",GUILayout.Width(130));
				// The current choice is tinted green; the colour is reset afterwards so later
				// controls are not tinted.
				for (int i = 0;i < maxPlayersOptions.Count; i ++)
				{
					if (maxPlayers == maxPlayersOptions[i])
					{
						GUI.color = Color.green;
					}
					else
					{
						GUI.color = Color.white;
					}
					if (GUILayout.Button (maxPlayersOptions[i].ToString(), GUILayout.Width(27),GUILayout.Height(25)))
					{
						maxPlayers = maxPlayersOptions[i];
					}
				}
				GUI.color = Color.white;
				GUILayout.EndHorizontal();
				GUILayout.Space(5f);
				GUILayout.BeginHorizontal();
				GUILayout.Label("Game Mode: ",GUILayout.Width(130));
				// Only two mode codes exist, TDM and DM, and the code is what goes into the
				// GameMode property.
				if (gameMode == "TDM")
				{
					GUI.color = Color.green;
				}
				if (GUILayout.Button ("TeamDeathmatch", GUILayout.Width(140),GUILayout.Height(25)))
				{
					gameMode = "TDM";
				}
				GUI.color = Color.white;
				if (gameMode == "DM")
				{
					GUI.color = Color.green;
				}
				if (GUILayout.Button ("Deathmatch", GUILayout.Width(140),GUILayout.Height(25)))
				{
					gameMode = "DM";
				}
				
				GUILayout.EndHorizontal();
				GUI.color = Color.white;
				GUILayout.Space(5f);
				GUILayout.BeginHorizontal();
				
				// The vertical scrollbar is always shown; map buttons are tinted the same way as
				// the player-count choices.
				mapScroll = GUILayout.BeginScrollView(mapScroll,false,true, GUILayout.Width(240), GUILayout.Height(160));
				for (int i = 0; i < allMaps.Count; i++)
				{
					if (selectedMap == i)
					{
						GUI.color = Color.green;
					}
					else
					{
						GUI.color = Color.white;
					}
					if (GUILayout.Button (allMaps[i].mapName,GUILayout.Height(25)))
					{
						selectedMap = i;
					}
				}
				GUI.color = Color.white;
				GUILayout.EndScrollView ();
				GUILayout.Space(10f);
				// The preview is drawn beside the list only when the selected map has one.
				if (allMaps[selectedMap].mapPreview != null)
				{
					GUILayout.Label (allMaps[selectedMap].mapPreview, GUILayout.Width(230), GUILayout.Height(160));
				}

			
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
			}


		}

	private void FadeScreen()
	{
		if (connectingToRoom)
		{
			fadeDir = 1;
	
			// Rises 15 per second, so the overlay goes from clear to opaque in about 1/15 s.
			fadeValue += fadeDir * 15 * Time.deltaTime;
			fadeValue = Mathf.Clamp01 (fadeValue);
			GUI.color = new Color (1, 1, 1, fadeValue);
			GUI.DrawTexture (new Rect(0,0,Screen.width,Screen.height), blackScreen, ScaleMode.StretchToFill);

			GUI.color = Color.white;
			GUI.Label (new Rect(Screen.width/2-75,Screen.height/2-15,150,30),"Loading...");
		}
	}

	IEnumerator LoadMap (string sceneName)
	{
		connectingToRoom = true;
		// Photon stops dispatching incoming messages so none are handled while the level switch is
		// in progress; the one-second wait lets the fade cover the screen first.
		PhotonNetwork.isMessageQueueRunning = false;
		
		fadeDir = 1;
		yield return new WaitForSeconds (1f);
		Application.LoadLevel(sceneName);
		Debug.Log ("Loading complete");
	}
	

	void CheckPlayerNameAndRoom()
	{
		// Spaces are removed only to test for a blank value; a non-blank name keeps its spaces.
		// For example "   " becomes "Shooter" plus a number from 111 to 998.
		string temp = playerName.Replace (" ",string.Empty);
		if (temp == string.Empty)
		{
			playerName = "Shooter" + Random.Range (111,999);
		}
		temp = newRoomName.Replace (" ",string.Empty);
		if (temp == string.Empty)
		{
			newRoomName = "Room Name " + Random.Range (111,999);
		}
	}
	string newRoomName;

	/// <summary>
	/// Both joining and creating end here; the map scene is taken from the room's MapName property,
	/// not from the local selection.
	/// </summary>
	private void OnJoinedRoom()
	{
		print ("Joined room: " + newRoomName);
		connectingToRoom = true;
		StartCoroutine (LoadMap ((string)PhotonNetwork.room.customProperties["MapName"]));
	}
	void OnJoinedLobby()
	{
		print ("Joined master server");
	}
	void OnLeftRoom()
	{
		connectingToRoom = false;
	
	}
	/// <summary>
	/// Clearing the flag removes the overlay so the player can try again.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{
		print ("Failed on connecting to room");
		connectingToRoom = false;
	}
	void OnPhotonCreateRoomFailed()
	{
		print ("Failed on creating room");
		connectingToRoom = false;
	}
	void OnPhotonPlayerConnected()
	{
		print ("Player connected");
	
	}
	/// <summary>
	/// Leaves any room still held when the connection comes up, and clears the loading overlay.
	/// </summary>
	void OnConnectedToPhoton()
	{
		print ("We connected to Photon Cloud");
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}
		connectingToRoom = false;

	}
	void OnDisconnectedFromPhoton()
	{
		print ("We disconencted from Photon Cloud");
		
	}

    // Should the player be automatically logged in
    private void TryRegisterOrLogin(bool idnet = true, bool autologin = false, bool register = false)
	{
		// Logs out first, so every attempt starts from a signed-out manager.
		GlobalManager.Instance.LogOut();

		// Only a name containing "Shooter", such as "Shooter4821", is reused; otherwise a new one
		// from 1111 to 9998 is made and saved.
		if (PlayerPrefs.HasKey("Username") && PlayerPrefs.GetString("Username").Contains("Shooter"))
		{
			playerName = PlayerPrefs.GetString("Username");
		}
		else
		{
			playerName = "Shooter" + Random.Range(1111, 9999).ToString();
			PlayerPrefs.SetString("Username", playerName);
		}

		// The flag lets Update pick up the result. The coroutine runs on this MonoBehaviour, so it
		// stops if this menu object is destroyed.
		connectingProfile = true;
        StartCoroutine(GlobalManager.Instance.RequestRegisterData(playerName, idnet, autologin, register));
	}
}
