using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using uCP;
using UnityEngine;
using Xunit;
using Obj = UnityEngine.Object;

public class RulesTests : GameTest
{
	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
	List<BallState>[] Map => (List<BallState>[])typeof(BallsManager).GetField("map", Hidden).GetValue(S.Balls);
	List<BallState> Deaths => Map.SelectMany(c => c).Where(b => b.MyBallState == BallState.BALLSTATE.SNAKE_DEATH_BALL).ToList();
	BallState At(Vector2 p) => Map[(int)p.y * 100 + (int)p.x].SingleOrDefault(b => (b.MyPosition - p).sqrMagnitude < 1e-8f);
	static Vector2 V(float x, float y) => new Vector2(x, y);
	static float Deg(Vector2 v) => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

	void Empty()
	{
		foreach (SnakeController s in Manager.AllPlayers.Where(s => !s.IsPlayer).ToList())
		{
			Obj.Destroy(s.gameObject);
			Manager.AllPlayers.Remove(s);
		}
	}

	SnakeController Add(Vector2 at, float angle, int points = 0)
	{
		SnakeController s = Obj.Instantiate(Manager.SnakeControllerPrefab);
		s.position = at;
		s.SnakePoint = points;
		s.TargetForward = s.ForwardAngle = angle;
		s.SetName("T" + Manager.AllPlayers.Count);
		s.Init();
		s.gameObject.SetActive(true);
		s.CurrentAI = new aiBase(s);
		Manager.AllPlayers.Add(s);
		return s;
	}

	List<BallState> Sweep(float x0, float y0, float x1, float y1)
	{
		List<BallState> food = new List<BallState>();
		for (float x = x0; x <= x1; x += .5f)
			for (float y = y0; y <= y1; y += .5f)
				S.Balls.GetFood(food, V(x, y));
		food.ForEach(BallsManager.RecycleNode);
		return food;
	}

	// UpdateLength: length and scale tiers, rebuilt from the points alone.
	[Fact]
	public void LengthAndScaleFollowTheTiers()
	{
		SnakeController s = Manager.AllPlayers[0];
		(int points, float length, float scale)[] cases = { (0, 2.5f, 1), (300, 6.2f, 1.15f), (1500, 15.2f, 1.7f), (300, 6.2f, 1.15f) };
		foreach (var c in cases)
		{
			s.SnakePoint = c.points;
			s.UpdateLength();
			Assert.Equal(c.length, s.SnakeLength, 3);
			Assert.Equal(c.scale, s.SnakeScale, 3);
		}
	}

	// TryDash: refused at 0 points, granted with points, and granted to the preview, which keeps dashing at 0 for free.
	[Fact]
	public void DashNeedsPointsExceptInThePreview()
	{
		SnakeController s = Manager.AllPlayers[0];
		s.SnakePoint = 0;
		s.TryDash();
		Assert.False(s.IsDash);
		s.SnakePoint = 5;
		s.TryDash();
		Assert.True(s.IsDash);
		Run("press Edit", "frames 2");
		Manager.PreviewSnake.SnakePoint = 0;
		Run("press PreviewDash on", "frames 20");
		Assert.True(Manager.PreviewSnake.IsDash);
		Assert.Equal(0, Manager.PreviewSnake.SnakePoint);
	}

	// MyUpdate: each 0.1 s of dash costs 1 + points/600, and a pellet drops at the tail every 0.3 s.
	[Fact]
	public void DashCostsPointsAndDropsPellets()
	{
		Empty();
		Sweep(45, 45, 60, 55);
		SnakeController s = Add(V(50, 50), 0, 1200);
		HashSet<BallState> seen = Deaths.ToHashSet();
		s.TryDash();
		List<int> charges = new List<int>(), drops = new List<int>();
		for (int frame = 1, points = s.SnakePoint; frame <= 34; frame++, points = s.SnakePoint)
		{
			Run("frames 1");
			if (s.SnakePoint != points)
				charges.Add(points - s.SnakePoint);
			BallState[] fresh = Deaths.Where(seen.Add).ToArray();
			if (fresh.Length == 0)
				continue;
			drops.Add(frame);
			Assert.True((Assert.Single(fresh).MyPosition - s.GoodPositions[s.GoodPositionCount - 1]).magnitude < 0.3f);
		}
		Assert.Equal(new[] { 3, 2, 2, 2, 2 }, charges);
		Assert.Equal(new[] { 17, 34 }, drops);
	}

	// DoGood: the body is sampled 0.15 x scale apart from the head over SnakeLength, and the trail is trimmed from the front past the tail.
	[Fact]
	public void BodyIsSampledAlongTheTrailAndTrimmedPastTheTail()
	{
		Empty();
		Sweep(39, 45, 61, 55);
		SnakeController s = Add(V(40, 50), 0, 600);
		VecList trail = (VecList)typeof(SnakeController).GetField("positions", Hidden).GetValue(s);
		Assert.True(trail.Count > 20);
		Run("frames 150");
		Assert.Equal(600, s.SnakePoint);
		float size = 0.15f * s.SnakeScale;
		Assert.Equal(0, (s.GoodPositions[0] - s.position).magnitude, 4);
		for (int i = 1; i < s.GoodPositionCount; i++)
			Assert.Equal(size, (s.GoodPositions[i] - s.GoodPositions[i - 1]).magnitude, 3);
		Assert.InRange((s.GoodPositionCount - 1) * size, s.SnakeLength, s.SnakeLength + size);
		Assert.Equal(2, trail.Count);
		Assert.Same(trail.end, trail.first.next);
		Assert.Null(trail.first.prev);
		Assert.Equal(0, (trail.end.data - s.position).magnitude, 4);
		Assert.True((trail.first.data - s.position).magnitude > s.SnakeLength);
	}

	// MyUpdate: a head leaving 0..100 on any side dies.
	[Fact]
	public void LeavingTheArenaKills()
	{
		Empty();
		SnakeController[] s = { Add(V(99.9f, 50), 0), Add(V(0.1f, 50), 180), Add(V(50, 99.9f), 90), Add(V(50, 0.1f), 270) };
		Run("frames 1");
		Assert.All(s, x => Assert.False(x.IsDead));
		Run("frames 1");
		Assert.All(s, x => Assert.True(x.IsDead && !Manager.AllPlayers.Contains(x)));
	}

	// SnakeManager: a head on another's body kills that snake and credits the body's owner.
	[Fact]
	public void BodyHitKillsTheMoverAndCreditsTheOther()
	{
		Empty();
		SnakeController b = Add(V(40, 50), 0);
		Run("frames 60");
		SnakeController a = Add(b.GoodPositions[10] + V(0, 0.3f), 0);
		Run("frames 1");
		Assert.True(a.IsDead);
		Assert.False(b.IsDead);
		Assert.Equal(1, b.KillCount);
		Assert.Equal(0, a.KillCount);
	}

	// SnakeManager: head to head, whichever snake faces the other more dies, in either processing order.
	[Fact]
	public void HeadToHeadKillsTheOneFacingMore()
	{
		Empty();
		SnakeController b = Add(V(45.55f, 50), 135), a = Add(V(45, 50), 0);
		SnakeController c = Add(V(55, 50), 0), d = Add(V(55.55f, 50), 135);
		Run("frames 1");
		Assert.True(a.IsDead && c.IsDead);
		Assert.False(b.IsDead || d.IsDead);
		Assert.Equal(1, b.KillCount);
		Assert.Equal(1, d.KillCount);
	}

	// SnakeManager: an opponent inside the avoid distance turns away from the first body point found, once a frame; one outside keeps its heading.
	[Fact]
	public void OpponentsTurnAwayOnceInsideTheAvoidDistance()
	{
		Empty();
		SnakeController b = Add(V(35, 50), 0, 300);
		Run("frames 110");
		SnakeController c = Add(b.GoodPositions[25] - V(0, 1.35f), 0), a = Add(b.GoodPositions[5] + V(0, 1.2f), 0);
		Run("frames 1");
		Assert.Equal(0, c.TargetForward);
		Assert.True(a.aiTurnOnce);
		float hit = (a.SnakeScale + b.SnakeScale) * 0.25f, avoid = 1.4f + hit * hit;
		int[] near = Enumerable.Range(0, b.GoodPositionCount).Where(k => (a.position - b.GoodPositions[k]).sqrMagnitude < avoid).ToArray();
		Assert.True(near.Length > 2);
		Assert.Equal(Deg(a.position - b.GoodPositions[near.Last()]), a.TargetForward, 3);
	}

	// SnakeManager: a dead opponent leaves three pellets at each of its first ten body points and one at the others, and is replaced.
	[Fact]
	public void DeathLeavesPelletsAndRespawns()
	{
		Empty();
		SnakeController x = Add(V(50, 50), 0, 300);
		Add(V(40, 45), 90);
		Run("frames 10");
		x.IsDead = true;
		Run("frames 1");
		List<BallState> deaths = Deaths;
		for (int k = 0; k < x.GoodPositionCount; k++)
			Assert.Equal(k < 10 ? 3 : 1, deaths.Count(p => (p.MyPosition - x.GoodPositions[k]).sqrMagnitude < 1e-4f));
		Assert.Equal(2, Manager.AllPlayers.Count);
		Assert.DoesNotContain(x, Manager.AllPlayers);
	}

	// SnakeManager: a snake within 10 units of a corpse collects it from the nearer end; one farther off keeps its behaviour.
	[Fact]
	public void NearbySnakesCollectACorpseFromTheNearerEnd()
	{
		Empty();
		SnakeController x = Add(V(40, 50), 0);
		Run("frames 50");
		Vector2 head = x.GoodPositions[0], tail = x.GoodPositions[x.GoodPositionCount - 1];
		SnakeController far = Add(head + V(0, 10.5f), 0), h = Add(head + V(0, 3), 0), t = Add(tail - V(0, 3), 0);
		x.IsDead = true;
		Run("frames 1");
		Assert.IsType<aiBase>(far.CurrentAI);
		Assert.IsType<aiCollect>(h.CurrentAI);
		Assert.IsType<aiCollect>(t.CurrentAI);
		head = x.GoodPositions[0];
		tail = x.GoodPositions[x.GoodPositionCount - 1];
		Run("frames 1");
		Assert.Equal(Deg(head - h.position), h.TargetForward, 3);
		Assert.Equal(Deg(tail - t.position), t.TargetForward, 3);
	}

	// AddToMap: pellets of snakes that died across a corner are clamped into 1..99 and filed in their own cell.
	[Fact]
	public void PelletsAreClampedIntoTheGrid()
	{
		Empty();
		Add(V(99.95f, 99.95f), 45, 100);
		Add(V(0.05f, 0.05f), 225, 100);
		Run("frames 2");
		NoErrors();
		List<BallState>[] map = Map;
		for (int i = 0; i < map.Length; i++)
			foreach (BallState p in map[i])
			{
				Assert.InRange(p.MyPosition.x, 1, 99);
				Assert.InRange(p.MyPosition.y, 1, 99);
				Assert.Equal(i, (int)p.MyPosition.y * 100 + (int)p.MyPosition.x);
			}
		Assert.True(Deaths.Count(p => p.MyPosition.x == 99 && p.MyPosition.y == 99) >= 3);
		Assert.True(Deaths.Count(p => p.MyPosition.x == 1 && p.MyPosition.y == 1) >= 3);
	}

	// GetFood: takes the pellets within the catch radius from the 3x3 cells around the point, and only those.
	[Fact]
	public void FoodIsTakenWithinTheRadiusFromTheNearestCells()
	{
		Sweep(47, 47, 54, 54);
		SnakeController s = Manager.AllPlayers[0];
		Vector2[] taken = { V(50.7f, 50.3f), V(49.4f, 50.3f), V(49.6f, 49.8f), V(51, 50.3f), V(50.2f, 51.1f) }, left = { V(51.1f, 50.3f), V(50.2f, 49.45f) };
		foreach (Vector2 q in taken.Concat(left))
			BallsManager.SpawnDash(s, q);
		BallState[] pellets = taken.Select(At).ToArray();
		List<BallState> food = new List<BallState>();
		S.Balls.GetFood(food, V(50.2f, 50.3f));
		Assert.Equal(pellets.ToHashSet(), food.ToHashSet());
		Assert.All(taken, q => Assert.Null(At(q)));
		Assert.All(left, q => Assert.NotNull(At(q)));
	}

	// RecycleNode: a normal pellet goes back into the grid outside the view, a death pellet into the pool for the next spawn.
	[Fact]
	public void RecycledPelletsLeaveTheViewOrGoToThePool()
	{
		SnakeController s = Manager.AllPlayers[0];
		BallsManager.SpawnDash(s, V(50.5f, 50.5f));
		BallState d = At(V(50.5f, 50.5f));
		List<BallState> food = Sweep(SnakeController.minX, SnakeController.minY, SnakeController.maxX, SnakeController.maxY);
		Assert.Contains(d, food);
		Assert.True(food.Count > 100);
		foreach (BallState n in food.Where(b => b.MyBallState == BallState.BALLSTATE.NORMAL_BALL))
		{
			Vector2 p = n.MyPosition;
			Assert.False(p.x >= SnakeController.minX && p.x <= SnakeController.maxX && p.y >= SnakeController.minY && p.y <= SnakeController.maxY);
			Assert.Contains(n, Map[(int)p.y * 100 + (int)p.x]);
		}
		Assert.DoesNotContain(d, Map.SelectMany(c => c));
		Assert.Contains(d, Enumerable.Range(0, food.Count + 100).Select(i =>
		{
			BallsManager.SpawnDash(s, V(10 + i * 0.05f, 20.5f));
			return At(V(10 + i * 0.05f, 20.5f));
		}).ToList());
	}

	// aiCollect: walks the bundle from its head, or from its tail when reversed, and gives up past the end or on an avoidance turn.
	[Fact]
	public void CollectorWalksTheBundleAndGivesUp()
	{
		Empty();
		Add(V(60, 50), 0);
		SnakeController c = Add(V(60, 51), 180);
		c.CurrentAI = new aiCollect(c, new List<Vector2> { V(20, 50) }, false);
		Run("frames 1");
		Assert.IsNotType<aiCollect>(c.CurrentAI);
		SnakeController s = Add(V(40, 50), 0);
		List<Vector2> bundle = new List<Vector2> { V(41, 50.5f), V(42, 49.5f), V(43, 50.5f) };
		foreach (bool reverse in new[] { false, true })
		{
			aiCollect ai = new aiCollect(s, bundle, reverse);
			s.CurrentAI = ai;
			s.position = V(40, 50);
			foreach (int i in reverse ? new[] { 2, 1, 0 } : new[] { 0, 1, 2 })
			{
				ai.MyUpdate();
				Assert.Same(ai, s.CurrentAI);
				Assert.Equal(Deg(bundle[i] - s.position), s.TargetForward, 3);
				s.position = bundle[i];
			}
			ai.MyUpdate();
			Assert.IsNotType<aiCollect>(s.CurrentAI);
		}
	}

	// aiBase.SetRandomAI and SnakeController.SetAI call OnExit, so a replaced chaser stops dashing.
	[Fact]
	public void ReplacingAChaserStopsItsDash()
	{
		Empty();
		SnakeController s = Add(V(50, 50), 0, 100);
		Add(V(40, 40), 0);
		aiTargetNearest ai = new aiTargetNearest(s);
		s.CurrentAI = ai;
		Run("frames 1");
		Assert.True(s.IsDash);
		ai.SetRandomAI();
		Assert.False(s.IsDash);
		Assert.NotSame(ai, s.CurrentAI);
		s.SetAI(new aiTargetNearest(s));
		Run("frames 1");
		Assert.True(s.IsDash);
		s.SetAI(new aiWander(s));
		Assert.False(s.IsDash);
	}

	static string Pattern(IEnumerable<ButtonColorOption.ColorInfo> colours) => string.Join(" ", colours.Select(c => c.amount + "x" + c.color));

	ColorButton Slot(int id) => Host.Objects.Select(o => o.GetComponent<ColorButton>()).First(c => c != null && c.gameObject.activeInHierarchy && c.id == id);

	// ButtonColorOption: saved colours load back; a string of the wrong length gives the default pattern, bad hex gives cyan.
	[Fact]
	public void SavedColoursRoundTripAndFallBack()
	{
		ButtonColorOption o = S.Edit.optionButtons[3];
		List<ButtonColorOption.ColorInfo> saved = new List<ButtonColorOption.ColorInfo>
		{
			new ButtonColorOption.ColorInfo { color = new Color(0.2f, 0.6f, 1), amount = 4 },
			new ButtonColorOption.ColorInfo { color = new Color(1, 0, 0.4f), amount = 9 },
		};
		o.SaveColor(saved);
		Assert.Equal(Pattern(saved), Pattern(o.GetColors()));
		PlayerPrefs.SetString("sss_Option3", "433");
		Assert.Equal(Pattern(o.defaultPattern), Pattern(o.GetColors()));
		PlayerPrefs.SetString("sss_Option3", "2ZZ00001FFFFFF");
		Assert.Equal("2x" + new Color(0, 1, 1) + " 1x" + Color.white, Pattern(o.GetColors()));
	}

	// CanvasEdit: a preset holds one to five colour slots; adding stops at five and removing at one.
	[Fact]
	public void ColourSlotsStayBetweenOneAndFive()
	{
		Run("press Edit", "frames 2", "press Option 3");
		Assert.Equal(3, S.Edit.colours.Count);
		Run("press Add 2", "press Add 3");
		Assert.Equal("Add is not on the screen", Run("press Add 4"));
		S.Edit.OnButtonAddPressed(Slot(4));
		Assert.Equal(5, S.Edit.colours.Count);
		Assert.Equal(5, S.Edit.ColorButtonVisible);
		Run("press Remove 4", "press Remove 3", "press Remove 2", "press Remove 1");
		Assert.Equal("Remove is not on the screen", Run("press Remove 0"));
		S.Edit.OnButtonRemovePressed(Slot(0));
		Assert.Single(S.Edit.colours);
		Assert.Equal(1, S.Edit.ColorButtonVisible);
		Assert.Single(S.Edit.optionButtons[3].GetColors());
	}

	// CanvasEdit: More and Less hold a slot's amount within 1..9, saved and shown on the preview.
	[Fact]
	public void AmountsStayBetweenOneAndNine()
	{
		Run("press Edit", "frames 2", "press Option 2");
		for (int i = 0; i < 8; i++)
			Run("press More 0");
		Assert.Equal("9", Slot(0).NumberText.text);
		Assert.Equal(9, S.Edit.optionButtons[2].GetColors()[0].amount);
		Assert.Equal(9, Manager.PreviewSnake.colourPattern.Count);
		for (int i = 0; i < 10; i++)
			Run("press Less 0");
		Assert.Equal("1", Slot(0).NumberText.text);
		Assert.Equal(1, S.Edit.optionButtons[2].GetColors()[0].amount);
	}

	// CanvasEdit: the antenna steps wrap past both ends and reach the preview snake.
	[Fact]
	public void AntennaChoiceWrapsBothWays()
	{
		Run("press Edit", "frames 2");
		int[] ids = new[] { 1, 1, -1, -1, -1 }.Select(d => { Run("press Antenna " + d); return S.Edit.GetSaveAntennaID(); }).ToArray();
		Assert.Equal(new[] { 2, 0, 2, 1, 0 }, ids);
		Assert.Equal(0, Manager.PreviewSnake.AntennaID);
	}

	// CanvasEdit.OptionPressed: unsaved edits of the preset being left are saved, and the preset entered keeps its own.
	[Fact]
	public void LeavingAPresetSavesItsEdits()
	{
		Run("press Edit", "frames 2", "press Option 3", "press Color 0", "type R 10");
		Assert.Equal(255, ((Color32)S.Edit.optionButtons[3].GetColors()[0].color).r);
		Run("press Option 4");
		Assert.Equal(10, ((Color32)S.Edit.optionButtons[3].GetColors()[0].color).r);
		Assert.Equal(Pattern(S.Edit.optionButtons[4].defaultPattern), Pattern(S.Edit.optionButtons[4].GetColors()));
	}

	// LeaderboardHUD: rows follow the score, ties keep their order, and there is one row per snake when fewer than ten live.
	[Fact]
	public void BoardOrdersByScoreKeepingTies()
	{
		Empty();
		SnakeController[] s = new[] { 5, 9, 5, 9, 1 }.Select((p, i) => Add(V(20 + 5 * i, 80), 0, p)).ToArray();
		S.Board.UpdateHud(Manager);
		SnakeController[] order = { s[1], s[3], s[0], s[2], s[4] };
		Assert.Equal(order, Manager.AllPlayers);
		string Rows(System.Func<SnakeController, int, object> cell) => string.Concat(order.Select((x, i) => $"<color=#{x.colorHex}>{cell(x, i)}</color>\n"));
		Assert.Equal(Rows((x, i) => "#" + (i + 1)), S.Board.text1.text);
		Assert.Equal(Rows((x, i) => x.SnakeName), S.Board.text2.text);
		Assert.Equal(Rows((x, i) => x.SnakePoint), S.Board.text3.text);
	}

	SmartJoystick PlaySmart()
	{
		Run("press EnterControl", "frames 2", "press Smart", "press ExitControl", "frames 2", "type Name Sam", "press Play", "frames 1");
		Empty();
		Player.SnakePoint = 500;
		return Manager.MySmartJoystick;
	}

	// SmartJoystick: a second tap within 0.5 s dashes until lifted; a tap after the window does not.
	[Fact]
	public void DoubleTapWithinHalfASecondDashes()
	{
		SmartJoystick j = PlaySmart();
		Run("touch down 640 360", "touch up 640 360", "frames 26", "touch down 640 360");
		Assert.True(j.Dash);
		Run("frames 1");
		Assert.True(Player.IsDash);
		Run("touch up 640 360", "frames 1");
		Assert.False(Player.IsDash);
		Run("frames 27", "touch down 640 360");
		Assert.False(j.Dash);
		Run("touch up 640 360", "frames 28", "touch down 640 360");
		Assert.False(j.Dash);
	}

	// SmartJoystick: a second finger dashes, the dash outlasts lifting the steering finger, and ends when the second lifts.
	[Fact]
	public void SecondFingerDashesUntilItLifts()
	{
		SmartJoystick j = PlaySmart();
		Run("touch down 640 360 0");
		Assert.False(j.Dash);
		Run("touch down 900 360 1", "frames 1");
		Assert.True(Player.IsDash);
		Run("touch up 640 360 0", "frames 1");
		Assert.Equal(-1, j.MoveID);
		Assert.True(Player.IsDash);
		Run("touch up 900 360 1", "frames 1");
		Assert.False(j.Dash);
		Assert.False(Player.IsDash);
	}

	// SpriteRendererContainer: a frame needing more sprites than the pool holds grows it; sprites a frame no longer needs are hidden.
	[Fact]
	public void AntennaSpritesGrowAndHideTheUnused()
	{
		Empty();
		SnakeController[] s = Enumerable.Range(0, 32).Select(i => Add(V(40 + 3 * (i % 8), 45 + 3 * (i / 8)), 90)).ToArray();
		foreach (SnakeController x in s)
			x.AntennaID = 1 + x.SnakeID % 2;
		Run("frames 1");
		SpriteRenderer[] tips = Host.Objects.Where(o => o.name == "AntennaTip(Clone)").Select(o => o.GetComponent<SpriteRenderer>()).ToArray();
		Assert.All(s, x => Assert.Contains(tips, t => (x.position - (Vector2)t.transform.position).magnitude < 1 && t.sprite == Manager.MyAntennaManager.AllAntenna[x.AntennaID]));
		foreach (SnakeController x in s.Skip(5))
			x.AntennaID = 0;
		Run("frames 1");
		Assert.Equal(27, tips.Count(t => t.transform.position.x == 150 && t.transform.position.y == 350));
		Assert.All(s.Take(5), x => Assert.Contains(tips, t => (x.position - (Vector2)t.transform.position).magnitude < 1));
	}

	// ColorInputField: hue reads 0..359 and the other axes 0..255, input out of range is clamped, and the fields show the same scales.
	[Fact]
	public void ColourFieldsScaleAndClamp()
	{
		Run("press Edit", "frames 2", "press Option 2", "press Color 0", "type R 300", "type G -40", "type B 51");
		ColorPicker p = S.Edit.myColorPicker.colorPicker;
		Assert.Equal(new Color(1, 0, 0.2f).ToString(), p.color.ToString());
		Assert.Equal(new[] { "255", "0", "51" }, new[] { "R", "G", "B" }.Select(f => S.Fields[f].text));
		Run("type H 180", "type S 51", "type V 999", "type A 102");
		Assert.Equal(new[] { 180 / 359f, 0.2f, 1, 0.4f }, new[] { p.hsv.h, p.hsv.s, p.hsv.v, p.hsv.a });
		Assert.Equal(new[] { "180", "51", "255", "102" }, new[] { "H", "S", "V", "A" }.Select(f => S.Fields[f].text));
	}

	// AlphaRect: all four corner alphas follow the chosen axis of the picker's colour, flipped by InverseValue.
	[Fact]
	public void AlphaRectFollowsItsAxis()
	{
		Run("press Edit", "frames 2", "press Option 2", "press Color 0");
		AlphaRect r = Host.Objects.Select(o => o.GetComponent<AlphaRect>()).First(a => a != null);
		(string field, float a)[] axes = { ("R 51", 0.2f), ("G 102", 0.4f), ("B 153", 0.6f), ("H 90", 90 / 359f), ("S 204", 0.8f), ("V 255", 1), ("A 51", 0.2f) };
		for (int i = 0; i < axes.Length; i++)
			foreach (bool inverse in new[] { false, true })
			{
				r.Property = (ColorAxis)i;
				r.InverseValue = inverse;
				Run("type " + axes[i].field);
				Assert.All(r.colors, c => Assert.Equal(inverse ? 1 - axes[i].a : axes[i].a, c.a, 3));
			}
	}
}
