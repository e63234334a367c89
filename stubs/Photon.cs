// Stand-in for Photon (PUN's PhotonNetwork and the Photon cloud, a game server), which can't be had
// here: the lobby is one JSON file that every process on this machine shares, its path from the
// setting PHOTON_LOBBY (default: photon_lobby.json in the temp folder). Callbacks are messages to
// every live object, queued and sent from the next frame's Update while the queue runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}

public enum CloudRegionCode
{
	eu
}

public class ServerSettings
{
	public CloudRegionCode PreferredRegion;
}

public class TypedLobby
{
}

public class PhotonPlayer
{
	public string name;
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public ExitGames.Client.Photon.Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
	public string name;
	public bool open;
	public bool visible;
	public byte maxPlayers;
	public int playerCount;
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo
{
}

// Sends the queued callbacks; kept across scene loads.
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	internal Queue<string> messages = new Queue<string>();

	void Update()
	{
		while (PhotonNetwork.isMessageQueueRunning && messages.Count > 0)
		{
			string message = messages.Dequeue();
			foreach (GameObject o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				o.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

public static class PhotonNetwork
{
	public static bool connected;
	public static bool autoJoinLobby;
	public static bool isMessageQueueRunning = true;
	public static string playerName;
	public static PhotonPlayer player = new PhotonPlayer();
	public static Room room;
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	static PhotonHandler handler;

	static string LobbyFile
	{
		get
		{
			string path = Environment.GetEnvironmentVariable("PHOTON_LOBBY");
			return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "photon_lobby.json") : path;
		}
	}

	// Whole numbers come back as the ints that were written.
	static List<Room> ReadLobby()
	{
		if (!File.Exists(LobbyFile))
		{
			return new List<Room>();
		}
		List<Room> rooms = JsonConvert.DeserializeObject<List<Room>>(File.ReadAllText(LobbyFile));
		foreach (Room r in rooms)
		{
			foreach (object key in r.customProperties.Keys.ToList())
			{
				if (r.customProperties[key] is long)
				{
					r.customProperties[key] = (int)(long)r.customProperties[key];
				}
			}
		}
		return rooms;
	}

	static void WriteLobby(List<Room> rooms)
	{
		File.WriteAllText(LobbyFile, JsonConvert.SerializeObject(rooms, Formatting.Indented));
	}

	static void Send(string message)
	{
		if (handler == null || Engine.Dead(handler.gameObject))
		{
			GameObject o = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(o);
			handler = o.AddComponent<PhotonHandler>();
		}
		handler.messages.Enqueue(message);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		connected = true;
		Send("OnConnectedToPhoton");
		if (autoJoinLobby)
		{
			Send("OnJoinedLobby");
		}
		return true;
	}

	// The lobby's visible rooms, read afresh; none before connecting.
	public static RoomInfo[] GetRoomList()
	{
		return connected ? ReadLobby().Where(r => r.visible).ToArray() : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		List<Room> rooms = ReadLobby();
		if (rooms.Any(r => r.name == roomName))
		{
			Send("OnPhotonCreateRoomFailed");
			return false;
		}
		room = new Room
		{
			name = roomName,
			open = roomOptions.isOpen,
			visible = roomOptions.isVisible,
			maxPlayers = roomOptions.maxPlayers,
			playerCount = 1,
			customProperties = roomOptions.customRoomProperties ?? new ExitGames.Client.Photon.Hashtable()
		};
		rooms.Add(room);
		WriteLobby(rooms);
		Send("OnJoinedRoom");
		return true;
	}

	// Joins an open room with a free place.
	public static bool JoinRoom(string roomName)
	{
		List<Room> rooms = ReadLobby();
		Room found = rooms.FirstOrDefault(r => r.name == roomName);
		if (found == null || !found.open || found.playerCount >= found.maxPlayers)
		{
			Send("OnPhotonJoinRoomFailed");
			return false;
		}
		found.playerCount++;
		WriteLobby(rooms);
		room = found;
		Send("OnJoinedRoom");
		return true;
	}

	// A room left empty is dropped.
	public static bool LeaveRoom()
	{
		List<Room> rooms = ReadLobby();
		Room found = rooms.FirstOrDefault(r => r.name == room.name);
		if (found != null && --found.playerCount <= 0)
		{
			rooms.Remove(found);
		}
		WriteLobby(rooms);
		room = null;
		Send("OnLeftRoom");
		return true;
	}
}
