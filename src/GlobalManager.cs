/*
 * Keeps one scene-wide player record: the kill count, login state and name, and the achievement
 * popup. OnKill counts kills and writes them to PlayerPrefs under a key that ends with the player
 * name, so each name keeps its own count. LoadData merges that saved value and, for a logged-in
 * Idnet user, the stored "UserProgress" value by taking the largest. SaveData writes the count
 * back to both places. Login runs as a coroutine that callers poll through waitingForServer and
 * then serverResponse, and every unlock goes through the static UnlockAchievement, which reaches
 * this object through Instance.
 */
using System.Collections;
using UnityEngine;
using Idnet;
using System;

public class GlobalManager : MonoBehaviour {

	/// <summary>
	/// Awake overwrites this without checking, so the last GlobalManager to wake is the one the
	/// static unlock path uses.
	/// </summary>
	public static GlobalManager Instance;

	/// <summary>
	/// True from the start of a login request until its callback, or the direct local path,
	/// finishes; a new request made while it is true stops this object's coroutines first.
	/// </summary>
	public bool waitingForServer=false;

	//Login data
	public bool isLoggedIn = false;
	public string PlayerName;

	//Gameplay stats
	public int TotalKills=0;

	//Oficial achievements
	private static Achievement[] achievementsList=
	{
		new Achievement("First Death","ACHIEVEMENT_KEY_FIRST_DEATH"),
		new Achievement("10 kills","ACHIEVEMENT_KEY_10_KILLS"),
		new Achievement("Victory","ACHIEVEMENT_KEY_VICTORY"),
		new Achievement("First Blood","ACHIEVEMENT_KEY_FIRST_BLOOD"),
		new Achievement("300 kills","ACHIEVEMENT_KEY_300_KILLS"),
		new Achievement("100 kills","ACHIEVEMENT_KEY_100_KILLS"),
		new Achievement("Come online","ACHIEVEMENT_KEY_COME_ONLINE")
	};

	/// <summary>
	/// The achievement OnGUI draws while achievementPopupTime is above zero; both are cleared
	/// together when the timer runs out.
	/// </summary>
	private PlayerAchievement showAchievementPopup=null;
	private float achievementPopupTime=0;

	//Saved preferences
	public float cameraSensitivity=1.0f;

	/// <summary>
	/// Set to "Register" by each login request; serverResponse is never cleared between requests,
	/// so a poller should wait for waitingForServer to turn false before reading it.
	/// </summary>
	public String serverRequestType = string.Empty;
	public String serverResponse = string.Empty;

	/// <summary>
	/// False while a cloud read started by LoadData is pending.
	/// </summary>
	public bool statisticsLoaded=false;
	
	void Awake () 
	{
		Instance = this;
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Unlocks fire only on the exact counts 1, 10, 100 and 300, so a count that jumps past a
	/// threshold, for example after LoadData raised it, is caught only by the &gt;= checks in
	/// LoadData.
	/// </summary>
	public void OnKill()
	{
		TotalKills++;
		PlayerPrefs.SetInt("TotalKills"+PlayerName,TotalKills);
		if(TotalKills==1)
		{
			UnlockAchievement("First Blood");
		}
		if(TotalKills==10)
		{
			UnlockAchievement("10 kills");
		}
		if(TotalKills==100)
		{
			UnlockAchievement("100 kills");
		}
		if(TotalKills==300)
		{
			UnlockAchievement("300 kills");
		}
	}

	public void ResetData()
	{
		TotalKills=0;

	}

	/// <summary>
	/// Only ever raises TotalKills: with 5 in memory and 12 saved, the count becomes 12. With
	/// onlyPlayerPrefs it returns before touching statisticsLoaded or checking achievements.
	/// </summary>
	public void LoadData(bool onlyPlayerPrefs = false)
	{
		TotalKills=Mathf.Max(TotalKills,PlayerPrefs.GetInt("TotalKills"+PlayerName,0));

		if(onlyPlayerPrefs)
			return;
		
		if(User.LoggedIn())
		{
			statisticsLoaded=false;
			// The callback runs later, so it checks the achievements again with the cloud count.
			Idnet.I.Get<StatisticsData>("UserProgress", (keyValuePair, getException) =>
			                                  {
				                                  // If an error occurred
				                                  if (getException != null)
				                                  {
				                                  }
				                                  else if (!String.IsNullOrEmpty(keyValuePair.Key))
				                                  {
				                                  	Debug.Log("Retrieved '" + keyValuePair.Key + "' with value '" + keyValuePair.Value);
				                                  	Debug.Log("Save retrieved values to playerprefs and hence load the game level");
				                                  	TotalKills=Mathf.Max(TotalKills,keyValuePair.Value.TotalKills);
				                                  	if(TotalKills>=1)
				                                  		UnlockAchievement("First Blood");
				                                  	if(TotalKills>=10)
				                                  		UnlockAchievement("10 kills");
				                                  	if(TotalKills>=100)
				                                  		UnlockAchievement("100 kills");
				                                  	if(TotalKills>=300)
				                                  		UnlockAchievement("300 kills");
				                                  }
					// Outside the if/else, so it turns true after an error or an empty key as
					// well.
					statisticsLoaded=true;			                                  
			});
			
		}
		else
		{
			statisticsLoaded=true;
		}
		

		// Runs before the cloud callback, using only the memory and PlayerPrefs count.
		if(TotalKills>=1)
			UnlockAchievement("First Blood");
		if(TotalKills>=10)
			UnlockAchievement("10 kills");
		if(TotalKills>=100)
			UnlockAchievement("100 kills");
		if(TotalKills>=300)
			UnlockAchievement("300 kills");
	}

	public void SaveData()
	{
		PlayerPrefs.SetInt("TotalKills"+PlayerName,TotalKills);
		
		//Send Data to Server
		if(User.LoggedIn())
		{
			// A zero count is never posted as progress or as a highscore.
			if(TotalKills>0)
			{
				Idnet.I.Post<StatisticsData>("UserProgress", new StatisticsData(TotalKills), null);
				Idnet.I.PostHighscore(TotalKills, null);
			}
		}
	}
	
	/// <summary>
	/// Payload stored under "UserProgress"; LoadData reads its TotalKills field back.
	/// </summary>
	public class StatisticsData
	{
		public int TotalKills;
		
		public StatisticsData(int _totalKills)
		{
			TotalKills=_totalKills;
		}
	}

	//NETWORK GAME LOGIN
	//Sync functions: waitForServer = false
	//Async functions: waitForServer = true
	//If waiting for the server, check serverResponse != null
	public IEnumerator RequestRegisterData(string username, bool idnetLogin, bool autologin,bool register)
	{
		//Lock if s waiting for the server to finish previous request
		if(waitingForServer)
			StopAllCoroutines();

		// Zeroes only the in-memory count; the PlayerPrefs value stays and is merged back by a
		// later LoadData.
		ResetData();
		
		waitingForServer=true;
		serverRequestType="Register";
		yield return new WaitForSeconds(0.1f);

		if(idnetLogin)
		{
			if(autologin)
			{
				Idnet.I.AutoLogin((user, autoLoginException) =>
				                  {
					// Starts as the error text and becomes "Success" only if a user is logged in
					// when the callback runs; waitingForServer is cleared on both outcomes.
					serverResponse = "Error ";
					if (autoLoginException != null)
					{
						Debug.LogError("Autologin failed,probably user not logged-in to https://www.id.net");
					}
					else if(User.LoggedIn())
					{
						Debug.Log("User logged in: Nickname " + User.Current.Nickname);
						PlayerName = User.Current.Nickname;
						isLoggedIn = true;
						serverResponse = "Success";

						Idnet.I.CacheAchievements();
					}
					waitingForServer=false;
				});
			}
			else
			{
				Idnet.I.LoginRegister(register, loginRegisterException =>
				                      {
					serverResponse = "Error ";
					if(User.LoggedIn())
					{
						Debug.Log("User logged in: Nickname " + User.Current.Nickname);
						PlayerName = User.Current.Nickname;
						isLoggedIn = true;
						serverResponse = "Success";

						Idnet.I.CacheAchievements();
					}
					waitingForServer=false;
				});
				
			}
		}
		else
		{
			// Local login accepts the given name as it is and finishes right after the short wait,
			// with no server call.
			PlayerName=username;
			isLoggedIn=true;
			serverResponse = "Success";
			waitingForServer=false;
		}
		
	}
	
	public void LogOut()
	{
		if(User.LoggedIn())
			Idnet.I.Logout();
		
		// ResetData and clearing the name run only for a session this class marked as logged in.
		if(isLoggedIn)
		{
			ResetData();
			isLoggedIn = false;
			PlayerName=string.Empty;
		}
		
	}

	void OnGUI()
	{
		// The timer starts at 20 seconds. While no icon has arrived it counts down without
		// drawing, and the first frame with an icon caps it at 8, so an icon that loads after 2
		// seconds gets 8 seconds of display instead of 18.
		if(achievementPopupTime>0)
		{
			achievementPopupTime-=Time.deltaTime;

			if(showAchievementPopup.IconTexture!=null)
			{
				if(achievementPopupTime>8.0f)
					achievementPopupTime=8.0f;
				
				
				GUI.DrawTexture(new Rect(0.75f*Screen.width,0.01f*Screen.height,64,64),showAchievementPopup.IconTexture);
				var oldColor = GUI.color;
				GUI.color = new Color(0.658823529f,0.807843137f,0.95686275f);
				GUI.Label(new Rect(0.85f*Screen.width,0.01f*Screen.height,Screen.width*0.15f,Screen.height*0.10f),
				          string.Empty
				          +showAchievementPopup.achievement+"\nAchievement Unlocked!");
				GUI.color = oldColor;
			}

			if(achievementPopupTime<=0)
			{
				achievementPopupTime=0;
				showAchievementPopup=null;
			}
		}

	}

	/// <summary>
	/// The popup and AsyncCache fire only for achievements the user has not unlocked yet, but the
	/// second loop sends an unlock request for a matching listed entry on every call; a name
	/// missing from achievementsList sends nothing.
	/// </summary>
	public static void UnlockAchievement(string name)
	{
		if(!User.LoggedIn())
			return;
		
		foreach(PlayerAchievement playerAchievement in Idnet.User.Current.Achievements)
		{
			if(name.CompareTo(playerAchievement.achievement)==0)
			{
				if(!playerAchievement.HasUserUnlocked)
				{
					playerAchievement.AsyncCache(Instance);
					Instance.showAchievementPopup=playerAchievement;
					Instance.achievementPopupTime=20.0f;
				}
			}
		}
		
		
		foreach( var a in achievementsList)
		{
			if(a.name.CompareTo(name)==0)
			{
				AchievementUnlocker unlock=new AchievementUnlocker(a.name,a.key);
				Idnet.I.UnlockAchievement(unlock, null);
			}
		}
		
		
	}

	/// <summary>
	/// Pairs the display name, which callers pass to UnlockAchievement, with the key sent in the
	/// unlock request.
	/// </summary>
	public class Achievement
	{
		public string name;
		public string key;
		
		public Achievement(string n, string k)
		{
			name=n;
			key=k;
		}
	}

}
