/*
 * Drives ID.net sign-in, achievements, the leaderboard and saved kill totals through Game.Start
 * and commands, then checks what the last frame drew or what went to the console. Starting again
 * with sameFiles true acts as a second process over the same lobby and ID.net store, so a test can
 * check what the first one saved.
 */
using UnityEngine;
using Xunit;

public class IdnetTests
{
	[Fact]
	public void SignInShowsTheNicknameAndUnlocksComeOnline()
	{
		Game.Start("alice");
		Assert.True(Game.Shows("Welcome alice"));
		Assert.True(Game.Shows("Come online\nAchievement Unlocked!"));

		// With no account the login fails and the main menu stays.
		Game.Start();
		Game.Run("click Login", "frames 20");
		// GUI.Press records a button as its bracketed text, so "[Login]" means the main menu was
		// drawn in the last frame.
		Assert.True(Game.Shows("[Login]"));
		Assert.False(Game.Shows("Welcome"));
	}

	[Fact]
	public void AchievementsNeedASignIn()
	{
		Game.Start();
		Game.Run("click Play as Guest", "frames 20", "click Achievements");
		Assert.True(Game.Shows("You need to log in to ID.net in order to access achievements."));
		// Shows sees only the last frame's Engine.Drawn, so after 255 more frames the message must
		// be gone.
		Game.Run("frames 255");
		Assert.False(Game.Shows("You need to log in"));

		Game.Start("alice", true);
		Game.Run("click Achievements");
		// The achievement states are checked in the console output, in this order.
		Assert.Contains("  First Blood: locked\n  300 kills: locked\n  100 kills: locked\n  Come online: unlocked", Game.Output.ToString());
	}

	[Fact]
	public void GuestSubmitScoreSignsInAndTheLeaderboardIsBestFirst()
	{
		Game.Start("bob");
		// The kills are saved while bob is signed in; IDNET_USER still names bob in this process,
		// and Submit Score as a guest brings his welcome back.
		Game.Run("kill", "kill", "save", "click Log out", "click Play as Guest", "frames 20");
		Assert.False(Game.Shows("Welcome bob"));
		Game.Run("click Submit Score", "frames 2");
		Assert.True(Game.Shows("Welcome bob"));

		Game.Start("alice", true);
		Game.Run("kill", "save", "click Leaderboard");
		// bob's 2 kills are listed before alice's 1.
		Assert.Contains("Leaderboard:\n  bob 2\n  alice 1\n", Game.Output.ToString());
	}

	[Fact]
	public void KillsUnlockEachThresholdOnce()
	{
		Game.Start("alice");
		Game.Run("frames 410", "kill", "frames 1");
		Assert.True(Game.Shows("First Blood\nAchievement Unlocked!"));
		// Nine kills in all draw no "10 kills" unlock; the tenth does, and the total is kept under
		// "TotalKills" plus the user name.
		Game.Run("kill", "kill", "kill", "kill", "kill", "kill", "kill", "kill", "frames 1");
		Assert.False(Game.Shows("10 kills"));
		Game.Run("kill", "frames 1");
		Assert.True(Game.Shows("10 kills\nAchievement Unlocked!"));
		Assert.Equal(10, PlayerPrefs.GetInt("TotalKillsalice"));

		Game.Run("frames 410");
		// A second unlock of First Blood must draw no toast.
		GlobalManager.UnlockAchievement("First Blood");
		Game.Run("frames 1");
		Assert.False(Game.Shows("Achievement Unlocked!"));
	}

	[Fact]
	public void SignInLoadsTheLargerOfPrefsAndCloud()
	{
		Game.Start("alice");
		Game.Run("kill", "kill", "kill", "save");
		// The new process starts with Score 0 and shows the saved 3 after 60 frames; a prefs value
		// of 5 set before that wins over the cloud's 3.
		Game.Start("alice", true);
		Assert.True(Game.Shows("Score: 0"));
		Game.Run("frames 60");
		Assert.True(Game.Shows("Score: 3"));

		Game.Start("alice", true);
		PlayerPrefs.SetInt("TotalKillsalice", 5);
		Game.Run("frames 60");
		Assert.True(Game.Shows("Score: 5"));
	}
}
