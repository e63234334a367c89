// The start: does the host's part of the engine. It builds each scene as its inspector data would
// hold it, steps frames, and takes typed commands from standard input, one a line, until its end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		// Console.ReadLine gives null once standard input ends, and that ends the loop and the
		// program.
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				// Only parse errors are caught here: int.Parse or float.Parse on text that is not
				// a number gives FormatException, and Enum.Parse on an unknown key name gives
				// ArgumentException. Any other exception is not caught here.
				Console.WriteLine("Can't read: " + line);
			}
		}
	}

	// Loads the first scene, the menu.
	public static void Start()
	{
		// The loader must be registered before Load, because Load calls it to build the scene.
		Engine.SceneLoader = BuildScene;
		Engine.Load("Menu");
	}

	static void BuildScene(string level)
	{
		Console.WriteLine("Loaded level " + level);
		if (level == "Menu")
		{
			BuildMenu();
		}
		else
		{
			BuildLevel();
		}
	}

	static void BuildMenu()
	{
		// A prefab is kept out of the scene, so the GlobalManager added to it gets no Awake or
		// frame messages until ConnectMenu instantiates it.
		GameObject globalManagerPrefab = Engine.Prefab("GlobalManager");
		globalManagerPrefab.AddComponent<GlobalManager>();

		ConnectMenu menu = new GameObject("ConnectMenu").AddComponent<ConnectMenu>();
		menu.GlobalManagerPrefab = globalManagerPrefab;
		menu.allMaps = new List<ConnectMenu.AllMaps>
		{
			new ConnectMenu.AllMaps { mapName = "Warehouse", mapPreview = new Texture2D() },
			new ConnectMenu.AllMaps { mapName = "Rooftops", mapPreview = new Texture2D() }
		};
		menu.idNetLogoStyle = new GUIStyle { name = "id.net logo" };
		menu.y8LogoStyle = new GUIStyle { name = "y8 logo" };
		menu.unityGalraTixStyle = new GUIStyle { name = "game logo" };
	}

	// Each map: the player at the origin facing +z, and ahead of it a ladder 4 high.
	static void BuildLevel()
	{
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		player.AddComponent<FPScontroller>();
		player.AddComponent<FPSinput>();
		player.AddComponent<LadderPlayer>();
		PlayerDamage playerDamage = player.AddComponent<PlayerDamage>();
		HitBox hitBox = Child("HitBox", player, new Vector3(0, 1, 0)).AddComponent<HitBox>();
		hitBox.maxDamage = 50;
		hitBox.playerDamage = playerDamage;
		Child("Camera", player, new Vector3(0, 1.6f, 0)).tag = "MainCamera";

		GameObject ladder = new GameObject("Ladder") { tag = "Ladder" };
		// The trigger spans x -0.75 to 0.75, y 0 to 4 and z 4.4 to 4.8. The grounded player's
		// capsule has radius 0.5 and its axis runs from y 0.5 to 1.5, so it first touches the
		// trigger when the player reaches z 3.9.
		ladder.transform.position = new Vector3(0, 0, 4.6f);
		BoxCollider trigger = ladder.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.center = new Vector3(0, 2, 0);
		trigger.size = new Vector3(1.5f, 4, 0.4f);
		Ladder rungs = ladder.AddComponent<Ladder>();
		rungs.ladderBottom = Child("LadderBottom", ladder, Vector3.zero);
		rungs.ladderTop = Child("LadderTop", ladder, new Vector3(0, 4, 0));
		// The solid box sits at world z 4.9, just behind the trigger. It is not a trigger, so
		// CharacterController.Move passes through it, and only Physics.CapsuleCast can find it.
		BoxCollider solid = Child("LadderSolid", ladder, new Vector3(0, 2, 0.3f)).AddComponent<BoxCollider>();
		solid.size = new Vector3(1.5f, 4, 0.2f);
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// Parent is set before localPosition so that the child's world position is the parent's
		// position plus this offset.
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	public static void Run(string line)
	{
		// Splitting at the first space only keeps the rest whole: "type my name" gives the command
		// "type" and the text "my name".
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
		case "frames":
			Frames(int.Parse(rest));
			break;
		case "click":
			Engine.Click = rest;
			Frames(1);
			// The engine keeps Click after a frame when no button took it, so a value still left
			// means nothing matched. Clearing it stops the press from landing in a later frame.
			if (Engine.Click != null)
			{
				Console.WriteLine("No button " + rest);
				Engine.Click = null;
			}
			break;
		case "type":
			Engine.Typed = rest;
			Frames(1);
			break;
		case "show":
			Engine.Drawn.ForEach(Console.WriteLine);
			GameObject player = GameObject.FindWithTag("Player");
			if (player != null)
			{
				Console.WriteLine("Player at " + player.transform.position + ", health " + player.GetComponent<PlayerDamage>().health);
			}
			break;
		// kill and save stand for the level's scripts.
		case "kill":
			GlobalManager.Instance.OnKill();
			break;
		case "save":
			GlobalManager.Instance.SaveData();
			break;
		case "hold":
			string[] hold = rest.Split(' ');
			// "hold W+LeftShift 10" holds both keys for 10 frames. Key names must match KeyCode
			// exactly. The first frame sees them as newly pressed, and clearing them afterwards
			// makes the next frame see the release.
			Input.held.UnionWith(hold[0].Split('+').Select(Enum.Parse<KeyCode>));
			Frames(hold.Length > 1 ? int.Parse(hold[1]) : 1);
			Input.held.Clear();
			break;
		// A weapon's hit on the player's hit box.
		case "hit":
			// FindObjectsOfType returns only live objects, so this finds no box once the player is
			// destroyed. The damage is parsed with the invariant culture, so "12.5" is read the
			// same in any locale. RequireReceiver logs an error when no component has ApplyDamage.
			UnityEngine.Object box = UnityEngine.Object.FindObjectsOfType(typeof(HitBox)).FirstOrDefault();
			if (box == null)
			{
				Console.WriteLine("No player to hit");
				break;
			}
			((HitBox)box).gameObject.SendMessage("ApplyDamage", float.Parse(rest, CultureInfo.InvariantCulture), SendMessageOptions.RequireReceiver);
			break;
		default:
			Console.WriteLine("Commands: frames N, click TEXT, type TEXT, show, kill, save, hold KEY[+KEY] [N], hit DAMAGE");
			break;
		}
	}

	static void Frames(int count)
	{
		// A count of zero or less runs no frame.
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
		}
	}
}
