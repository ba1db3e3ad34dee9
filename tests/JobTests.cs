using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using STATE = MenuManagerScript.STATE;

/// <summary>One test for each job of the game, driven through the player's commands.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Job01_TheArenaStarts()
	{
		string screen = Run("show");
		Assert.Contains("state MENU", screen);
		Assert.Contains("canvases: menu", screen);
		Assert.Equal(74, Manager.AllPlayers.Count);
		Assert.All(Manager.AllPlayers, s => Assert.False(string.IsNullOrEmpty(s.SnakeName)));
		Assert.InRange(S.Pellets, 5000, 6500);
		var top = Manager.AllPlayers.OrderByDescending(s => s.SnakePoint).Take(10).ToArray();
		string[] ranks = S.Board.text1.text.Split('\n'), names = S.Board.text2.text.Split('\n'), scores = S.Board.text3.text.Split('\n');
		for (int i = 0; i < 10; i++)
		{
			string tag = "<color=#" + top[i].colorHex + ">";
			Assert.Equal(tag + "#" + (i + 1) + "</color>", ranks[i]);
			Assert.Equal(tag + top[i].SnakeName + "</color>", names[i]);
			Assert.Equal(tag + top[i].SnakePoint + "</color>", scores[i]);
		}
		NoErrors();
	}

	[Fact]
	public void Job02_OpponentsLive()
	{
		var start = Manager.AllPlayers.ToDictionary(s => s, s => s.position);
		var behaviours = new System.Collections.Generic.HashSet<Type>();
		for (int i = 0; i < 60; i++)
		{
			Run("frames 10");
			foreach (SnakeController s in Manager.AllPlayers) behaviours.Add(s.CurrentAI?.GetType());
		}
		Assert.Equal(74, Manager.AllPlayers.Count);
		Assert.True(SnakeController.GlobalSnakeID > 74, "the dead respawn as new snakes");
		Assert.All(Manager.AllPlayers.Where(start.ContainsKey), s => Assert.NotEqual(start[s], s.position));
		Assert.Subset(behaviours, new[] { typeof(aiRandom), typeof(aiTargetNearest), typeof(aiWander), typeof(aiZigZag), typeof(aiCircle) }.ToHashSet());
		Assert.All(Manager.AllPlayers, s => Assert.InRange(s.position.x, 0, 100));
		NoErrors();
	}

	[Fact]
	public void Job03_Play()
	{
		Run("type Name Sam", "press Play");
		Assert.Equal(STATE.GAME, MenuManagerScript.CurrentState);
		Assert.Equal("Sam", Player.SnakeName);
		Vector2 toCentre = new Vector2(50, 50) - Player.position;
		Assert.Equal(Angle(Mathf.Atan2(toCentre.y, toCentre.x) * Mathf.Rad2Deg), Angle(Player.ForwardAngle), 1);
		Assert.Equal(1, Player.AntennaID);
		Assert.Equal("eyes", Scene.Face(Player));
		Assert.Empty(Player.colourPattern);
		Vector3 camera = Camera.main.transform.position;
		Run("frames 20");
		Assert.True(((Vector2)Camera.main.transform.position - Player.position).magnitude < ((Vector2)camera - Player.position).magnitude);
		Assert.Equal(Player.SnakePoint.ToString(), S.Menu.ScoreText.text);
		Assert.Contains("state GAME", Run("show"));
		NoErrors();
	}

	[Fact]
	public void Job04_SteerWithTheOriginalJoystick()
	{
		PlayAt(new Vector2(50, 50), 0);
		Run("touch down 160 220", "frames 1");
		Assert.Equal(Player.TurnRate / 54, Player.ForwardAngle, 2);
		Run("frames 10");
		Assert.Equal(90, Player.ForwardAngle, 2);
		Run("touch drag 100 160", "frames 1", "touch up 100 160", "frames 30");
		Assert.Equal(180, Player.ForwardAngle, 2);
		NoErrors();
	}

	[Fact]
	public void Job05_Dash()
	{
		PlayAt(new Vector2(50, 50), 0);
		Player.SnakePoint = 0;
		Run("dash down", "frames 1");
		Assert.False(Player.IsDash);
		Player.SnakePoint = 600;
		float distance = Player.DistanceMoved;
		Run("frames 6");
		Assert.True(Player.IsDash);
		Assert.Equal(6 * 3.5f * 1.95f / 54, Player.DistanceMoved - distance, 3);
		Assert.Equal(598, Player.SnakePoint);
		Run("frames 30", "dash up", "frames 1");
		Assert.False(Player.IsDash);
		Assert.Contains(DeathBalls(), b => Player.GoodPositions.Take(Player.GoodPositionCount).Any(p => (p - b.MyPosition).magnitude < 0.5f));
		NoErrors();
	}

	[Fact]
	public void Job06_SteerWithTheSmartJoystick()
	{
		Run("press EnterControl", "frames 15", "press Smart", "press ExitControl", "frames 15");
		PlayAt(new Vector2(50, 50), 0);
		Assert.Contains("joystick smart", Run("show"));
		Run("touch down 600 300", "touch drag 600 400", "frames 20");
		Assert.Equal(Mathf.Atan2(2 * 6 * 100 / 720f, 0.25f) * Mathf.Rad2Deg, Player.ForwardAngle, 2);
		Player.SnakePoint = 100;
		Run("touch down 900 300 1", "frames 1");
		Assert.True(Player.IsDash);
		Run("touch up 900 300 1", "frames 1");
		Assert.False(Player.IsDash);
		Run("touch up 600 400", "frames 40", "touch down 600 300", "frames 5", "touch up 600 300", "touch down 600 300", "frames 1");
		Assert.True(Player.IsDash);
		Run("touch up 600 300", "frames 1");
		Assert.False(Player.IsDash);
		NoErrors();
	}

	[Fact]
	public void Job07_Eat()
	{
		PlayAt(new Vector2(50, 50), 0);
		for (int i = 0; i < 10; i++) AddPellet(Player.position + new Vector2(0.3f + 0.1f * i, 0));
		Run("frames 30");
		Assert.Equal(10, Player.SnakePoint);
		Assert.Equal(2.5f + Player.SnakePoint * 0.014f, Player.SnakeLength, 4);
		Assert.Equal(Player.SnakePoint.ToString(), S.Menu.ScoreText.text);
		NoErrors();
	}

	[Fact]
	public void Job08_DieAndGoBack()
	{
		PlayAt(new Vector2(1, 50), 180);
		Player.SnakePoint = 42;
		Run("frames 30");
		Assert.Equal(STATE.DEATH, MenuManagerScript.CurrentState);
		Assert.Null(Player);
		Assert.Equal("Final Score: 42", S.Menu.FinalScoreTextBox.text);
		Assert.Contains(DeathBalls(), b => b.MyPosition.x < 2);
		Run("frames 80");
		Assert.Equal(STATE.MENU, MenuManagerScript.CurrentState);
		Assert.True(Logged("AdMob: interstitial shown"));
		Run("frames 15", "press Leaderboard", "press Achievements");
		Assert.True(Logged("Leaderboards: YOUR_LEADERBOARD_ID_SCORE 42, YOUR_LEADERBOARD_ID_KOS 1"));
		Assert.True(Logged("Achievements: YOUR_ACHIEVEMENT_ID_G10"));
		NoErrors();
	}

	void PlayAt(Vector2 at, float heading)
	{
		Run("type Name Sam", "press Play");
		Player.OffsetPosition(at.x - Player.position.x, at.y - Player.position.y);
		Player.ForwardAngle = Player.TargetForward = heading;
		foreach (SnakeController s in Manager.AllPlayers)
			if (!s.IsPlayer && (s.position - at).magnitude < 20) s.OffsetPosition(at.x < 50 ? 40 : -40, 0);
		foreach (var cell in Map) cell.RemoveAll(b => (b.MyPosition - at).magnitude < 8);
		Run("frames 1");
	}

	System.Collections.Generic.List<BallState>[] Map => (System.Collections.Generic.List<BallState>[])typeof(BallsManager)
		.GetField("map", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(S.Balls);

	BallState[] DeathBalls() => Map.SelectMany(cell => cell).Where(b => b.MyBallState == BallState.BALLSTATE.SNAKE_DEATH_BALL).ToArray();

	void AddPellet(Vector2 at) => Map[(int)at.y * 100 + (int)at.x].Add(new BallState { MyPosition = at, MyColor = Color.white });
}
