// Stand-in for the ID.net SDK (namespace Idnet), a sign-in service, which can't be had here. Its
// service side is one JSON file that every process on this machine shares, its path from the
// setting IDNET_STORE (default: idnet_store.json in the temp folder); the account that signs in is
// named by the setting IDNET_USER. It opens no dialogs and calls back at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Idnet
{
	public class User
	{
		public static User Current;
		public string Nickname;
		public List<PlayerAchievement> Achievements = new List<PlayerAchievement>();

		public static bool LoggedIn()
		{
			return Current != null;
		}
	}

	public class PlayerAchievement
	{
		public string achievement;
		public bool HasUserUnlocked;
		public Texture IconTexture;

		// The icon is a blank placeholder.
		public void AsyncCache(MonoBehaviour behaviour)
		{
			IconTexture = new Texture2D();
		}
	}

	public class AchievementUnlocker
	{
		public string name;
		public string key;

		public AchievementUnlocker(string name, string key)
		{
			this.name = name;
			this.key = key;
		}
	}

	public class DialogState
	{
		public string Title = string.Empty;
	}

	public class DialogStateMachine
	{
		public DialogState ActiveState;
	}

	public class GuiManager
	{
		// No dialog is ever opened.
		public DialogStateMachine Cfsm;
		public bool useGUILayout = true;
	}

	// What the service keeps of an account.
	class Account
	{
		public List<string> Unlocked = new List<string>();
		public Dictionary<string, string> Saves = new Dictionary<string, string>();
		public int? Highscore;
	}

	public static class I
	{
		// The achievements that the game registered with the service.
		static readonly string[] registered = { "First Death", "10 kills", "Victory", "First Blood", "300 kills", "100 kills", "Come online" };
		public static GuiManager Gui = new GuiManager();
		public static string AppId;

		static string StoreFile
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("IDNET_STORE");
				return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "idnet_store.json") : path;
			}
		}

		static Dictionary<string, Account> ReadStore()
		{
			return File.Exists(StoreFile) ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(StoreFile)) : new Dictionary<string, Account>();
		}

		// Changes the signed-in account in the store, registering it when it is new.
		static void Change(Action<Account> change)
		{
			Dictionary<string, Account> store = ReadStore();
			Account account;
			if (!store.TryGetValue(User.Current.Nickname, out account))
			{
				store[User.Current.Nickname] = account = new Account();
			}
			change(account);
			File.WriteAllText(StoreFile, JsonConvert.SerializeObject(store, Formatting.Indented));
		}

		static Account Current()
		{
			return ReadStore()[User.Current.Nickname];
		}

		public static void Initialize(string appId, bool debug)
		{
			AppId = appId;
		}

		// Signs in IDNET_USER.
		static Exception SignIn()
		{
			string nickname = Environment.GetEnvironmentVariable("IDNET_USER");
			User.Current = null;
			if (string.IsNullOrEmpty(nickname))
			{
				return new Exception("Nobody is signed in to ID.net");
			}
			User.Current = new User { Nickname = nickname };
			Change(a => { });
			return null;
		}

		public static void AutoLogin(Action<User, Exception> callback)
		{
			Exception error = SignIn();
			callback(User.Current, error);
		}

		public static void LoginRegister(bool register, Action<Exception> callback)
		{
			callback(SignIn());
		}

		public static void Logout()
		{
			User.Current = null;
		}

		public static void CacheAchievements()
		{
			Account account = Current();
			User.Current.Achievements = registered.Select(a => new PlayerAchievement { achievement = a, HasUserUnlocked = account.Unlocked.Contains(a) }).ToList();
		}

		public static void UnlockAchievement(AchievementUnlocker unlocker, Action<Exception> callback)
		{
			Change(a =>
			{
				if (!a.Unlocked.Contains(unlocker.name))
				{
					a.Unlocked.Add(unlocker.name);
				}
			});
			foreach (PlayerAchievement p in User.Current.Achievements.Where(p => p.achievement == unlocker.name))
			{
				p.HasUserUnlocked = true;
			}
			callback?.Invoke(null);
		}

		public static void Post<T>(string key, T value, Action<Exception> callback)
		{
			Change(a => a.Saves[key] = JsonConvert.SerializeObject(value));
			callback?.Invoke(null);
		}

		public static void Get<T>(string key, Action<KeyValuePair<string, T>, Exception> callback)
		{
			string json;
			if (Current().Saves.TryGetValue(key, out json))
			{
				callback(new KeyValuePair<string, T>(key, JsonConvert.DeserializeObject<T>(json)), null);
			}
			else
			{
				callback(new KeyValuePair<string, T>(), new Exception("Nothing is stored under " + key));
			}
		}

		// Keeps the account's best score.
		public static void PostHighscore(int score, Action<Exception> callback)
		{
			Change(a => a.Highscore = Math.Max(score, a.Highscore ?? score));
			callback?.Invoke(null);
		}

		public static void ListAchievements()
		{
			Account account = Current();
			Debug.Log("Achievements of " + User.Current.Nickname + ":");
			foreach (string a in registered)
			{
				Debug.Log("  " + a + (account.Unlocked.Contains(a) ? ": unlocked" : ": locked"));
			}
		}

		public static void Leaderboard()
		{
			Debug.Log("Leaderboard:");
			foreach (KeyValuePair<string, Account> entry in ReadStore().Where(e => e.Value.Highscore != null).OrderByDescending(e => e.Value.Highscore))
			{
				Debug.Log("  " + entry.Key + " " + entry.Value.Highscore);
			}
		}
	}
}
