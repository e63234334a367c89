using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void GuestPlayShowsTheProfileAndReusesOnlyAShooterName()
	{
		Game.Start();
		Game.Run("click Play as Guest", "frames 20");
		string name = PlayerPrefs.GetString("Username");
		Assert.Matches("^Shooter[0-9]{4}$", name);
		// GetRange(1, 7) skips the first drawn string and compares the next seven in the order
		// they were drawn.
		Assert.Equal(new[] { "Welcome " + name, "Score: 0", "[Continue]", "[Achievements]", "[Log out]", "[Submit Score]", "[Leaderboard]" }, Engine.Drawn.GetRange(1, 7));

		// Logging out and playing as guest again keeps the saved Shooter name.
		Game.Run("click Log out", "click Play as Guest", "frames 20");
		Assert.True(Game.Shows("Welcome " + name));

		// A saved Username that doesn't look like Shooter plus digits must be replaced by a new
		// Shooter name.
		PlayerPrefs.SetString("Username", "Bob");
		Game.Run("click Log out", "click Play as Guest", "frames 20");
		Assert.False(Game.Shows("Welcome Bob"));
		Assert.True(Game.Shows("Welcome " + PlayerPrefs.GetString("Username")));
		Assert.StartsWith("Shooter", PlayerPrefs.GetString("Username"));
	}

	[Fact]
	public void LogOutResetsKillsAndNameAndShowsTheMainMenu()
	{
		Game.Start();
		Game.Run("click Play as Guest", "frames 20", "kill", "click Log out");
		Assert.Equal(0, GlobalManager.Instance.TotalKills);
		Assert.Equal(string.Empty, GlobalManager.Instance.PlayerName);
		// The whole frame is compared, so nothing of the profile may still be drawn after log out.
		Assert.Equal(new[] { "[id.net logo]", "[y8 logo]", "[Login]", "[Register]", "[Play as Guest]" }, Engine.Drawn);
	}

	[Fact]
	public void LogosOpenTheirAddresses()
	{
		Game.Start();
		// A click names the button's recorded text, so each logo is pressed by the name it is
		// drawn under.
		Game.Run("click id.net logo", "click y8 logo");
		Assert.Contains("Open URL: https://www.id.net/\nOpen URL: http://www.y8.com/", Game.Output.ToString());
	}

	[Fact]
	public void PlayerDataSavesLoadsAndClearsPrefs()
	{
		// Only Engine.Reset runs here, with no game started, so PlayerData starts from empty
		// prefs.
		Engine.Reset();
		PlayerData.SetPlayerName("Ann");
		PlayerData.SetProgress(3);
		PlayerData.AddProgress(2);
		PlayerData.EnableSound(false);
		PlayerData.SaveToPrefs();
		PlayerData.SetPlayerName("Bea");
		PlayerData.SetProgress(9);
		// The load brings back Ann, 3 + 2 = 5 and sound off, over Bea and 9.
		PlayerData.LoadFromPrefs();
		Assert.Equal(("Ann", 5, false), (PlayerData.GetPlayerName(), PlayerData.GetProgress(), PlayerData.IsSoundEnabled()));

		// Cleared, the fields are back to their defaults and a load has nothing to take.
		PlayerData.ClearPrefs();
		Assert.Equal((string.Empty, 0, true), (PlayerData.GetPlayerName(), PlayerData.GetProgress(), PlayerData.IsSoundEnabled()));
		PlayerData.SetProgress(4);
		// With the prefs cleared, the load leaves the 4 set just before.
		PlayerData.LoadFromPrefs();
		Assert.Equal(4, PlayerData.GetProgress());
	}
}
