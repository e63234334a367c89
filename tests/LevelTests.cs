/*
 * Checks movement, jumping, ladder climbing and damage in the Warehouse level, with keys held and
 * hits given as commands, by reading the transform of the object tagged Player.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static GameObject Player()
	{
		return GameObject.FindWithTag("Player");
	}

	static Vector3 StartAndHold(string keys, float turn = 0)
	{
		Game.Start();
		Engine.Load("Warehouse");
		// A rotation of turn radians about Y as a unit quaternion; for turn π/2 it is (0, 0.707,
		// 0, 0.707), a quarter turn, after which W must move along x by the distance it moved
		// along z before.
		Player().transform.rotation = new Quaternion(0, (float)Math.Sin(turn / 2), 0, (float)Math.Cos(turn / 2));
		Game.Run("frames 5", "hold " + keys);
		// Each call starts a new game, so the positions compared come from walks under the same
		// conditions.
		return Player().transform.position;
	}

	[Fact]
	public void WalkingFollowsTheFacingRunningIsFasterAndCrouchingSlower()
	{
		Vector3 walk = StartAndHold("W 15");
		Assert.True(walk.z > 1 && walk.x == 0 && walk.y == 0);
		Vector3 turned = StartAndHold("W 15", (float)Math.PI / 2);
		Assert.True(Math.Abs(turned.x - walk.z) < 0.01f && Math.Abs(turned.z) < 0.01f);
		Assert.True(StartAndHold("W+LeftShift 15").z > walk.z);
		// Holding W and D together must not cover more distance than W alone.
		Assert.True(StartAndHold("W+D 15").magnitude <= walk.magnitude + 0.001f);
		// One frame of C crouches; the following walk must cover less than three quarters of the
		// plain walk.
		Game.Run("hold C 1");
		Vector3 before = Player().transform.position;
		Game.Run("hold W 15");
		Assert.True((Player().transform.position - before).magnitude < walk.z * 0.75f);
	}

	[Fact]
	public void JumpLeavesTheGroundAndLands()
	{
		StartAndHold("Space 1");
		Game.Run("frames 5");
		Assert.True(Player().transform.position.y > 0.3f);
		Game.Run("frames 60");
		// Landing is checked as exactly 0 height.
		Assert.Equal(0, Player().transform.position.y);
	}

	[Fact]
	public void LadderLatchesClimbsAndLetsGo()
	{
		// Walking 40 frames reaches the ladder, shown by a height above 0.
		float latched = StartAndHold("W 40").y;
		Assert.True(latched > 0);
		Game.Run("hold W 10");
		float climbed = Player().transform.position.y;
		Assert.True(climbed > latched + 1 && climbed < 4);
		Game.Run("frames 30");
		// With no input the height must not change at all; Space lets go and the player falls back
		// to 0.
		Assert.Equal(climbed, Player().transform.position.y);
		Game.Run("hold Space 1", "frames 60");
		Assert.Equal(0, Player().transform.position.y);
	}

	[Fact]
	public void HitsLowerTheHealthUntilThePlayerDies()
	{
		StartAndHold("W 1");
		Game.Run("hit 10");
		Assert.Equal(90, Player().GetComponent<PlayerDamage>().health);
		// The hit box caps each hit at its maxDamage, 50.
		Game.Run("hit 80");
		Assert.Equal(40, Player().GetComponent<PlayerDamage>().health);
		Game.Run("hit 80");
		// 40 minus a capped 50 leaves none, and after death FindWithTag finds no Player.
		Assert.Null(Player());
	}
}
