using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine, the menu and the stand-ins keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start's scenes as a new process would.
/// </summary>
public static class Game
{
	public static StringWriter Output;
	public static string Lobby;

	// A new process signed in to ID.net as idnetUser (none when null); sameFiles keeps the last
	// start's lobby and ID.net store, as other processes on the machine share them.
	public static void Start(string idnetUser = null, bool sameFiles = false)
	{
		if (!sameFiles)
		{
			Lobby = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
			Environment.SetEnvironmentVariable("PHOTON_LOBBY", Lobby);
			Environment.SetEnvironmentVariable("IDNET_STORE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
		}
		Environment.SetEnvironmentVariable("IDNET_USER", idnetUser);
		typeof(ConnectMenu).GetField("firstInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		typeof(ConnectMenu).GetField("s_GlobalManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Engine.Reset();
		PhotonNetwork.connected = false;
		PhotonNetwork.room = null;
		Idnet.User.Current = null;
		Output = new StringWriter();
		Console.SetOut(Output);
		Program.Start();
		Run("frames 20");
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	public static bool Shows(string text)
	{
		return Engine.Drawn.Any(drawn => drawn.Contains(text));
	}
}
