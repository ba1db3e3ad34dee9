/*
 * Drives each game feature end to end through the text commands the base class forwards to the
 * scene ("type", "press", "touch", "frames", "key", "show"), then checks scene objects,
 * PlayerPrefs and the host log. Most gameplay tests start with PlayAt, which enters the game,
 * moves the player's snake to a chosen spot and heading, and clears opponents and pellets around
 * it. Die builds on PlayAt by placing the snake at the left edge heading out of the arena. Map,
 * DeathBalls and AddPellet reach the private pellet grid of BallsManager by reflection, so tests
 * can read, plant or remove pellets directly. State carries between steps through the static
 * MenuManagerScript.CurrentState, Host.Log and Host.ErrorCount.
 */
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
		// The board's three texts hold one line per rank, and each line is wrapped in the snake's
		// colour tag; for a first-ranked snake with colorHex "FF0000" the rank line is
		// "<color=#FF0000>#1</color>".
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
		// Start positions are keyed by snake, so snakes that died and were replaced during the run
		// are left out by the ContainsKey filter below.
		var start = Manager.AllPlayers.ToDictionary(s => s, s => s.position);
		var behaviours = new System.Collections.Generic.HashSet<Type>();
		for (int i = 0; i < 60; i++)
		{
			Run("frames 10");
			// CurrentAI may be null, which only adds null to the set; the Subset check below needs
			// all five AI types to have been seen at least once.
			foreach (SnakeController s in Manager.AllPlayers) behaviours.Add(s.CurrentAI?.GetType());
		}
		Assert.Equal(74, Manager.AllPlayers.Count);
		// IDs above 74 show that new snakes were issued after deaths while the count stayed at 74.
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
		// Both angles are normalised to 0..360 first, so -90 and 270 compare equal.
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
		// One frame after the touch, the heading has moved one step of TurnRate / 54 towards the
		// touch direction.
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
		// Six dash frames are expected to cover 6 × 3.5 × 1.95 / 54 ≈ 0.758 units.
		Assert.Equal(6 * 3.5f * 1.95f / 54, Player.DistanceMoved - distance, 3);
		// At 600 points a dash charge of 1 + 600/600 = 2 points gives 598.
		Assert.Equal(598, Player.SnakePoint);
		Run("frames 30", "dash up", "frames 1");
		Assert.False(Player.IsDash);
		// Dashing drops pellets along the body, so at least one death pellet lies within 0.5 of a
		// current body point.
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
		// A 100-pixel drag is expected to give atan2(2 × 6 × 100 / 720, 0.25) = atan2(1.667, 0.25)
		// ≈ 81.5 degrees.
		Assert.Equal(Mathf.Atan2(2 * 6 * 100 / 720f, 0.25f) * Mathf.Rad2Deg, Player.ForwardAngle, 2);
		Player.SnakePoint = 100;
		// A second finger (id 1) on the smart joystick starts a dash, and lifting it ends the
		// dash.
		Run("touch down 900 300 1", "frames 1");
		Assert.True(Player.IsDash);
		Run("touch up 900 300 1", "frames 1");
		Assert.False(Player.IsDash);
		// After the steering finger lifts and 40 frames pass, a tap, release and immediate second
		// tap form a double tap that dashes while held.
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
		// With 10 points the length is 2.5 + 10 × 0.014 = 2.64.
		Assert.Equal(2.5f + Player.SnakePoint * 0.014f, Player.SnakeLength, 4);
		Assert.Equal(Player.SnakePoint.ToString(), S.Menu.ScoreText.text);
		NoErrors();
	}

	[Fact]
	public void Job08_DieAndGoBack()
	{
		// Placed at x 1 heading 180, the snake leaves the arena within a few frames and dies with
		// the score set next.
		PlayAt(new Vector2(1, 50), 180);
		Player.SnakePoint = 42;
		Run("frames 30");
		Assert.Equal(STATE.DEATH, MenuManagerScript.CurrentState);
		Assert.Null(Player);
		Assert.Equal("Final Score: 42", S.Menu.FinalScoreTextBox.text);
		Assert.Contains(DeathBalls(), b => b.MyPosition.x < 2);
		// The death screen returns to the menu on its own and shows an interstitial on the way.
		Run("frames 80");
		Assert.Equal(STATE.MENU, MenuManagerScript.CurrentState);
		Assert.True(Logged("AdMob: interstitial shown"));
		NoErrors();
	}

	[Fact]
	public void Job09_Boards()
	{
		Die(42);
		Die(17);
		Run("press Leaderboard", "press Achievements");
		// After deaths at 42 and then 17, the score board reports 42, so the higher score is kept.
		Assert.True(Logged("Leaderboards: YOUR_LEADERBOARD_ID_SCORE 42, YOUR_LEADERBOARD_ID_KOS 2"));
		Assert.True(Logged("Achievements: YOUR_ACHIEVEMENT_ID_G10"));
		NoErrors();
	}

	[Fact]
	public void Job10_Achievements()
	{
		PlayAt(new Vector2(1, 50), 180);
		// Ten kills are added before the death, which adds K10 and K20 to the achievement list.
		for (int i = 0; i < 10; i++) Player.IncreaseKillCount();
		Die(99);
		Run("press Achievements");
		Assert.Equal("Achievements: YOUR_ACHIEVEMENT_ID_K10, YOUR_ACHIEVEMENT_ID_K20, YOUR_ACHIEVEMENT_ID_G10", Host.Log.Last());
		// Dying with 100 points adds S10; the earlier death at 99 did not.
		Die(100);
		Run("press Achievements");
		Assert.Equal("Achievements: YOUR_ACHIEVEMENT_ID_K10, YOUR_ACHIEVEMENT_ID_K20, YOUR_ACHIEVEMENT_ID_G10, YOUR_ACHIEVEMENT_ID_S10", Host.Log.Last());
		NoErrors();
	}

	[Fact]
	public void Job11_RateAndFacebook()
	{
		Run("press Rate", "press Facebook");
		// The OpenURL lines appear in the order the two buttons were pressed.
		string[] urls = Host.Log.Where(l => l.StartsWith("OpenURL")).ToArray();
		Assert.Equal(2, urls.Length);
		Assert.StartsWith("OpenURL: https://play.google.com/store/apps/details?id=", urls[0]);
		Assert.StartsWith("OpenURL: https://www.facebook.com/", urls[1]);
		NoErrors();
	}

	[Fact]
	public void Job12_EditTheLook()
	{
		Run("press Edit", "frames 15");
		SnakeController preview = Manager.PreviewSnake;
		Assert.Equal(STATE.EDIT, MenuManagerScript.CurrentState);
		Assert.InRange(preview.position.x, 190, 210);
		Color random = S.Edit.RandomButtonColor.color;
		Run("frames 10");
		Assert.NotEqual(random, S.Edit.RandomButtonColor.color);
		Assert.Equal(preview.snakeColor, S.Edit.RandomButtonColor.color);
		Run("press Option 1");
		Assert.Contains("colours FF4C4C FF4C4C FFFFFF", Run("show"));
		// Setting R to 0 turns FF4C4C into 004C4C; Add 1 creates a third slot, and More, More,
		// Less leaves its amount at 2.
		Run("press Color 0", "type R 0", "press ClosePicker", "press Add 1", "press More 2", "press More 2", "press Less 2");
		Assert.Contains("colours 004C4C 004C4C FFFFFF FFFFFF FFFFFF", Run("show"));
		// Each saved entry is an amount digit followed by six hex digits, so this string reads 2 ×
		// 004C4C, 1 × FFFFFF, 2 × FFFFFF.
		Assert.Equal("2004C4C1FFFFFF2FFFFFF", PlayerPrefs.GetString("sss_Option1"));
		Run("press Remove 2");
		Assert.Equal("2004C4C1FFFFFF", PlayerPrefs.GetString("sss_Option1"));
		Run("press PreviewDash on", "frames 1");
		Assert.True(preview.IsDash);
		Run("press PreviewDash off", "press ExitEdit", "frames 15", "press Play");
		Assert.Contains("colours 004C4C 004C4C FFFFFF face", Run("show"));
		NoErrors();
	}

	[Fact]
	public void Job13_Antenna()
	{
		// One step down from the default hides the antenna preview; a second step down wraps to 2.
		Run("press Edit", "frames 15", "press Antenna -1");
		Assert.False(S.Edit.AntennaPreview.gameObject.activeSelf);
		Run("press Antenna -1");
		Assert.Equal(2, PlayerPrefs.GetInt("_AntennaID"));
		Run("press Antenna 1");
		Assert.Equal(0, Manager.PreviewSnake.AntennaID);
		Run("press Antenna 1", "press ExitEdit", "frames 15");
		PlayAt(new Vector2(50, 50), 0);
		Assert.Equal(1, Player.AntennaID);
		Run("touch down 160 220", "frames 3");
		// Turning bends the first antenna segment, pushing antennaPower[0] below -3 within three
		// frames.
		Assert.True(Player.antennaPower[0] < -3, "the antenna bends with the turn");
		Player.SnakePoint = 50;
		Run("dash down", "frames 2");
		var glows = Host.Objects.Where(o => o.name == "AntennaTipGlow(Clone)");
		Assert.Contains(glows, g => ((Vector2)g.transform.position - Player.position).magnitude < 1);
		NoErrors();
	}

	[Fact]
	public void Job14_ControlsScreen()
	{
		Run("press EnterControl", "frames 15");
		SnakeController preview = Manager.PreviewSnake;
		// Across 400 frames the preview snake stays within about 10 units of (200, 0).
		for (int i = 0; i < 20; i++)
		{
			Run("frames 20");
			Assert.InRange(preview.position.x, 189.8f, 210.2f);
			Assert.InRange(preview.position.y, -10.2f, 10.2f);
		}
		Run("press Switch", "touch down 160 220", "frames 20");
		Assert.Equal(90, preview.ForwardAngle, 1);
		Run("touch up 160 220", "dash down", "frames 1");
		Assert.True(preview.IsDash);
		Run("dash up", "press Smart", "frames 1");
		Assert.Contains("joystick smart", Run("show"));
		Run("touch down 600 300", "touch down 700 300 1", "frames 1");
		Assert.True(preview.IsDash);
		Run("touch up 700 300 1", "touch up 600 300", "press ExitControl", "frames 15", "press Play");
		Assert.True(S.Menu.JoystickSmart.activeSelf);
		Assert.False(S.Menu.JoystickOriginal.activeSelf);
		Assert.Equal(-110, S.GameSwitch.MoveArea.xOffset);
		NoErrors();
	}

	[Fact]
	public void Job15_FaceStyle()
	{
		Run("press Edit", "frames 15", "press ExitEdit", "frames 15");
		string[] faces = { "eyes", "one eye", "emoji skin", "meme icon", "anime eyes" };
		// Going from the last face down to the first makes each press a change from the previous
		// one, and every snake, the preview included, must show it.
		for (int i = 4; i >= 0; i--)
		{
			Run("press Mod " + i);
			Assert.All(Manager.AllPlayers.Append(Manager.PreviewSnake), s => Assert.Equal(faces[i], Scene.Face(s)));
			Assert.Equal(i, PlayerPrefs.GetInt("_ELVETO_MOD_NODE_ID"));
		}
		Run("press ModPanel", "frames 60");
		// After the mod panel closes, the Mod buttons are no longer pressable.
		Assert.Equal("Mod is not on the screen", Run("press Mod 3"));
		NoErrors();
	}

	[Fact]
	public void Job16_Quality()
	{
		Run("press Quality");
		Assert.Equal("SD", S.Quality.text.text);
		Assert.Equal("SD", S.SharedMaterial.shader.name);
		// The default of 1 is asked for, so a 0 proves the SD choice was saved.
		Assert.Equal(0, PlayerPrefs.GetInt("_IsHD", 1));
		PlayAt(new Vector2(50, 50), 0);
		Player.SnakePoint = 50;
		Player.AntennaID = 1;
		Run("dash down", "frames 2");
		// The y < 100 filter keeps only pieces placed within the arena's range.
		var pieces = Host.Objects.Select(o => o.GetComponent<SnakePiece>()).Where(p => p != null && p.SnakeID == Player.SnakeID && p.transform.position.y < 100);
		Assert.All(pieces, p => Assert.Equal(0.3f, p.spriteRenderer.color.a));
		SpriteRenderer tip = Host.Objects.Where(o => o.name == "AntennaTip(Clone)").Select(o => o.GetComponent<SpriteRenderer>())
			.First(r => ((Vector2)r.transform.position - Player.position).magnitude < 1);
		Assert.Equal(Player.snakeColorFlip, tip.color);
		Run("press Quality");
		Assert.Equal("HD", S.Quality.text.text);
		NoErrors();
	}

	[Fact]
	public void Job17_BackKey()
	{
		Run("press Edit", "frames 15", "key escape");
		Assert.Equal(STATE.MENU, MenuManagerScript.CurrentState);
		Run("frames 15", "press EnterControl", "frames 15", "key escape");
		Assert.Equal(STATE.MENU, MenuManagerScript.CurrentState);
		Run("key escape");
		Assert.True(Logged("AdMob: interstitial shown"));
		Assert.False(Host.QuitRequested);
		Run("key escape");
		Assert.True(Host.QuitRequested);
		NoErrors();
	}

	[Fact]
	public void Job18_Share()
	{
		PlayAt(new Vector2(50, 50), 0);
		// Starting one second early lets a file written within the same second as the press still
		// match.
		DateTime start = DateTime.Now.AddSeconds(-1);
		Run("press Share");
		// Sharing pauses time and moves the game controls to y 1000 while the capture is taken.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new Vector2(0, 1000), S.Share.GGControls.GetComponent<RectTransform>().anchoredPosition);
		Vector2 position = Player.position;
		Run("frames 2");
		Assert.Equal(position, Player.position);
		string png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single(f => File.GetLastWriteTime(f) >= start);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
		Assert.Contains(Host.Log, l => l.StartsWith("Java: android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, ") && l.Contains(": " + Player.SnakePoint + "\n"));
		Assert.True(Logged("Java: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)"));
		// Two frames later time runs again and the controls are back at zero.
		Run("frames 2");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(Vector2.zero, S.Share.GGControls.GetComponent<RectTransform>().anchoredPosition);
		Assert.False(S.Share.GGCrawlIOText.activeSelf);
		File.Delete(png);
		NoErrors();
		// Directories named after the next five seconds' timestamps block the screenshot file, so
		// the share fails with one logged error yet still restores time and controls.
		string[] blocked = Enumerable.Range(0, 5).Select(i => Path.Combine(Application.persistentDataPath, DateTime.Now.AddSeconds(i).ToString("yyyy-MM-dd-HHmmss") + ".png")).ToArray();
		Array.ForEach(blocked, p => Directory.CreateDirectory(p));
		Run("press Share", "frames 4");
		Array.ForEach(blocked, p => Directory.Delete(p));
		Assert.Equal(1, Host.ErrorCount);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(Vector2.zero, S.Share.GGControls.GetComponent<RectTransform>().anchoredPosition);
	}

	[Fact]
	public void Job19_DailyReminders()
	{
		Assert.True(Logged("Notifications: 30 scheduled"));
		// The thirtieth reminder is 2592000 s out, which is 30 × 86400.
		Assert.Single(Host.Log, l => l.StartsWith("Notification 30 in 2592000 s: "));
		Run("pause", "resume");
		// Pausing and resuming schedules the 30 notifications a second time.
		Assert.Equal(2, Host.Log.Count(l => l == "Notifications: 30 scheduled for com.unity3d.player.UnityPlayerNativeActivity"));
		NoErrors();
	}

	[Fact]
	public void Job20_Interstitials()
	{
		Assert.Equal("AdMob: interstitial loaded", Host.Log.Last());
		Run("key escape");
		Assert.Equal("AdMob: interstitial shown", Host.Log.Last());
		Run("frames 1");
		Assert.Equal("AdMob: interstitial closed", Host.Log.Last());
		Run("frames 1");
		Assert.Equal("AdMob: interstitial loaded", Host.Log.Last());
		// Loading again clears HasInterstitial, and the receive callback sets it on the next
		// frame.
		AdmobAd.Instance().LoadInterstitialAd(true);
		Assert.False(AdmobAdListener.HasInterstitial);
		Run("frames 1");
		Assert.True(AdmobAdListener.HasInterstitial);
		Assert.Equal("AdmobAdListener - OnReceiveAdInterstitial() Fired.", Host.Log.Last());
		NoErrors();
	}

	[Fact]
	public void Job21_PackageCheck()
	{
		// No quit is requested after 1600 frames, but one is by 30 frames later.
		Run("frames 1600");
		Assert.False(Host.QuitRequested);
		Run("frames 30");
		Assert.True(Host.QuitRequested);
		NoErrors();
	}

	[Fact]
	public void Job22_ColourPickerFields()
	{
		// R 300 is clamped to 255, and with B already at 255 the colour becomes (1, 0, 1).
		Run("press Edit", "frames 15", "press Option 2", "press Color 0", "type R 300", "type G 0");
		Assert.Equal(new[] { "255", "0", "255" }, new[] { "R", "G", "B" }.Select(f => S.Fields[f].text));
		Assert.Equal(new Color(1, 0, 1), S.Edit.colours[0].color);
		// V -5 is clamped to 0.
		Run("type H 120", "type S 51", "type V -5");
		Assert.Equal(new[] { "120", "51", "0" }, new[] { "H", "S", "V" }.Select(f => S.Fields[f].text));
		Run("type V 255", "type A 51");
		Color colour = S.Edit.colours[0].color;
		// Typing into B with no value leaves the colour unchanged.
		Run("type B");
		Assert.Equal(colour, S.Edit.colours[0].color);
		uCP.AlphaRect strip = Host.Objects.Single(o => o.name == "AlphaRect").GetComponent<uCP.AlphaRect>();
		// An alpha field of 51 becomes 51 / 255 = 0.2 on the strip's corners.
		Assert.Equal(0.2f, strip.colors[3].a, 3);
		Assert.Equal("51", S.Fields["A"].text);
		// H 120, S 51 (0.2) and V 255 (1) give RGB (0.8, 1, 0.8), shown as 204 and 255.
		Assert.Equal(new[] { "204", "255" }, new[] { "R", "G" }.Select(f => S.Fields[f].text));
		NoErrors();
	}

	[Fact]
	public void Job23_ScreenHelpers()
	{
		Run("press Play");
		// On a 1280 × 720 screen the move area sits at -300 × 1280 / 720 + 110 ≈ -423.33.
		Assert.Equal(-300 * 1280 / 720f + 110, ((RectTransform)S.GameSwitch.MoveArea.transform).anchoredPosition.x, 3);
		GameObject logo = Host.Objects.Single(o => o.name == "Logo"), title = Host.Objects.Single(o => o.name == "Title");
		Assert.Equal(128, PreviewScreenUtil.getObjectBounds(logo).width, 2);
		Vector3 scale = title.transform.localScale;
		Run("frames 5");
		Assert.NotEqual(scale.x, title.transform.localScale.x);
		Assert.InRange(title.transform.localScale.x, 0.91f, 1.09f);
		// Upper-right placement with offset (10, 20) on 1280 × 720 puts the logo at screen (1270,
		// 700).
		logo.ScreenPlacement(ScreenPosition.UpperRight, new Vector2(10, 20));
		Vector3 placed = Util.WorldToScreenSpace(logo.transform.position);
		Assert.Equal(1270, placed.x, 2);
		Assert.Equal(700, placed.y, 2);
		// The pointer at the screen centre maps to the camera's world position.
		Host.SetPointer(new Vector3(640, 360));
		Assert.Equal((Vector2)Camera.main.transform.position, Util.GetMousePositionWorld());
		Host.SetScreen(960, 720);
		// Forced recomputes the offset for 960 × 720: -300 × 960 / 720 + 110 = -290.
		S.GameSwitch.MoveArea.Forced();
		Assert.Equal(-300 * 960 / 720f + 110, ((RectTransform)S.GameSwitch.MoveArea.transform).anchoredPosition.x, 3);
		NoErrors();
	}

	/// <summary>
	/// Plays a round that ends by leaving the arena at the left edge with the given score; the 130
	/// frames cover the death screen and the return to the menu, which is asserted.
	/// </summary>
	void Die(int points)
	{
		PlayAt(new Vector2(1, 50), 180);
		Player.SnakePoint = points;
		Run("frames 130");
		Assert.Equal(STATE.MENU, MenuManagerScript.CurrentState);
	}

	/// <summary>
	/// Enters the game and sets up a quiet spot: the player's snake is moved to the spot and turned
	/// to the heading, opponents within 20 units are shifted 40 units in x towards the arena's
	/// middle, and pellets within 8 units are removed. The final frame lets the game act on these
	/// changes before the caller checks anything.
	/// </summary>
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

	/// <summary>
	/// The private grid holds one pellet list per unit cell, indexed by (int)y × 100 + (int)x.
	/// </summary>
	System.Collections.Generic.List<BallState>[] Map => (System.Collections.Generic.List<BallState>[])typeof(BallsManager)
		.GetField("map", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(S.Balls);

	BallState[] DeathBalls() => Map.SelectMany(cell => cell).Where(b => b.MyBallState == BallState.BALLSTATE.SNAKE_DEATH_BALL).ToArray();

	/// <summary>
	/// A pellet at (50.3, 50) goes into cell 50 × 100 + 50 = 5050.
	/// </summary>
	void AddPellet(Vector2 at) => Map[(int)at.y * 100 + (int)at.x].Add(new BallState { MyPosition = at, MyColor = Color.white });
}
