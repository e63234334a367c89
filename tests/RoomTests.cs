/*
 * Checks creating and joining rooms against a lobby kept as a JSON file at the path Game.Start
 * puts in PHOTON_LOBBY. A test may write that file before reaching the connect screen so the room
 * is listed there, and reads rooms back through PhotonNetwork.GetRoomList.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RoomTests
{
	static void ToConnectScreen()
	{
		// Plays as guest, then Continue leads to the screen that lists rooms and offers Create
		// Room.
		Game.Run("click Play as Guest", "frames 20", "click Continue", "frames 2");
	}

	[Fact]
	public void CreatedRoomIsInTheLobbyAndItsMapLoads()
	{
		Game.Start();
		ToConnectScreen();
		Assert.True(Game.Shows("No rooms created..."));
		// type gives the next text field its text; the clicks pick 8 players, Deathmatch and
		// Rooftops by their button text.
		Game.Run("click Create Room", "type Alpha", "click 8", "click Deathmatch", "click Rooftops", "click Continue", "frames 60");
		RoomInfo room = Assert.Single(PhotonNetwork.GetRoomList());
		Assert.Equal(("Alpha", 8, 1), (room.name, (int)room.maxPlayers, room.playerCount));
		// The mode is stored as "DM" and the round duration as 600.
		Assert.Equal(("Rooftops", 600, "DM"), (room.customProperties["MapName"], room.customProperties["RoundDuration"], room.customProperties["GameMode"]));
		Assert.Contains("Loaded level Rooftops", Game.Output.ToString());
	}

	[Fact]
	public void BlankRoomNameBecomesARoomNameAndBackLeavesTheForm()
	{
		Game.Start();
		ToConnectScreen();
		Game.Run("click Create Room", "click Back");
		Assert.True(Game.Shows("[Create Room]"));
		// Three typed spaces count as a blank name, which must become "Room Name" and three
		// digits.
		Game.Run("click Create Room", "type   ", "click Continue");
		Assert.Matches("^Room Name [0-9]{3}$", Assert.Single(PhotonNetwork.GetRoomList()).name);
	}

	[Fact]
	public void ListedRoomIsJoinedAndItsMapLoads()
	{
		Game.Start();
		// One open room named Alpha with 1 of 8 players on Rooftops.
		File.WriteAllText(Game.Lobby, "[{name:'Alpha',open:true,visible:true,maxPlayers:8,playerCount:1,customProperties:{MapName:'Rooftops',GameMode:'DM'}}]");
		ToConnectScreen();
		// The row is one string because a horizontal group joins its items with two spaces.
		Assert.True(Game.Shows("Alpha  Rooftops  DM 1/8  [Join Room]"));
		Game.Run("click Join Room", "frames 60");
		Assert.Contains("Loaded level Rooftops", Game.Output.ToString());
		// Joining raises the stored count from 1 to 2.
		Assert.Equal(2, PhotonNetwork.GetRoomList()[0].playerCount);
	}

	[Fact]
	public void FullRoomRefusesTheJoinAndTheMenuStays()
	{
		Game.Start();
		// A room whose playerCount already equals maxPlayers, 4 of 4.
		File.WriteAllText(Game.Lobby, "[{name:'Full',open:true,visible:true,maxPlayers:4,playerCount:4,customProperties:{MapName:'Warehouse',GameMode:'DM'}}]");
		ToConnectScreen();
		Game.Run("click Join Room", "frames 60");
		Assert.Contains("Failed on connecting to room", Game.Output.ToString());
		// After the refusal no loading screen is drawn, the room is still listed and its map never
		// loads.
		Assert.False(Game.Shows("Loading..."));
		Assert.True(Game.Shows("Full  Warehouse  DM 4/4  [Join Room]"));
		Assert.DoesNotContain("Loaded level Warehouse", Game.Output.ToString());
	}
}
