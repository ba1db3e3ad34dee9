using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a fresh launch of the player's scene from empty PlayerPrefs, driven by the player's commands.</summary>
public abstract class GameTest
{
	protected readonly Scene S;

	protected GameTest()
	{
		PlayerPrefs.DeleteAll();
		S = Scene.Load(20261214);
	}

	protected SnakeManager Manager => S.Manager;
	protected SnakeController Player => S.Manager.Player;

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands) => string.Join("\n", commands.Select(S.Execute).Where(o => o.Length > 0));

	protected static bool Logged(string text) => Host.Log.Any(line => line != null && line.Contains(text));

	protected static void NoErrors() => Assert.Equal(0, Host.ErrorCount);

	/// <summary>Starts a game with the player's snake alone in a quiet corner, so nothing else touches it.</summary>
	protected void PlayAlone(int points = 0)
	{
		Run("type Name Sam", "press Play");
		foreach (SnakeController s in Manager.AllPlayers.Where(s => !s.IsPlayer).ToArray())
			s.IsDead = true;
		Run("frames 1");
		Player.SnakePoint = points;
		Player.UpdateLength();
	}

	protected static float Angle(float a) => (a % 360 + 360) % 360;
}
