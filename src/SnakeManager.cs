/*
 * Runs the arena each frame: it spawns the player, 74 AI snakes and a menu preview snake, moves
 * them, resolves body collisions, turns deaths into respawns and collection paths, feeds snakes
 * and draws antennas. Update works in a fixed order: it rewinds the shared piece pool, clears and
 * updates every snake, applies queued piece positions, tests collisions, removes dead snakes, then
 * runs eating and drawing. SetBounds publishes the visible rectangle through static fields on
 * SnakeController, and GetUniquePositionAI reads them to spawn AI off screen. AllPlayers holds
 * every live snake including the player, while the preview snake is kept apart in PreviewSnake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnakeManager : MonoBehaviour
{
	[HideInInspector]
	public List<SnakeController> AllPlayers = new List<SnakeController>();
	public CanvasEdit canvasEdit;
	public SimpleModManager MySimpleModManager;
	public SnakeController SnakeControllerPrefab;
	[HideInInspector]
	public SnakeController Player;
	[HideInInspector]
	public SnakeController PreviewSnake;
	public float CameraLerpPlayerAmount = 1f;
	public LeaderboardHUD MyLeaderBoardHUD;
	public SmartJoystick MySmartJoystick;
	public SmartJoystick MySmartJoystickPreview;
	public Vector2 CameraStartLerp;
	public string preview_snake_name = string.Empty;
	public AntennaManager MyAntennaManager;
	public BallsManager MyBallManager;
	public List<Sprite> emojiSprites = new List<Sprite>();
	/// <summary>
	/// Upper bound for random AI scores. A value of -1 means none has been chosen yet (see
	/// SpawnAI).
	/// </summary>
	private int max = -1;
	/// <summary>
	/// Point near (200, 0) that the preview snake steers toward in the edit screen.
	/// </summary>
	private Vector2 previewTarget = new Vector2(200f, 0f);
	/// <summary>
	/// Selects which third of AllPlayers is checked for eating this frame. It cycles 1, 2, 0.
	/// </summary>
	private int eatIndex;
	/// <summary>
	/// Slice boundaries into AllPlayers, rebuilt every frame from the current count.
	/// </summary>
	private int[] eatIndices = new int[4];
	/// <summary>
	/// Copies of dead snakes' body points. They are gathered in the death pass and handed out as
	/// aiCollect paths later in the same frame.
	/// </summary>
	private List<List<Vector2>> DeathBundles = new List<List<Vector2>>();
	/// <summary>
	/// Names of dead AI, respawned after the death pass so the list is not changed while it is
	/// being walked.
	/// </summary>
	private List<string> ToSpawnNames = new List<string>();

	private void Awake()
	{
		// Loads Emoji/_0 to Emoji/_49 and skips any that are missing, so list positions need not
		// match file numbers.
		for (int i = 0; i < 50; i++)
		{
			Sprite sprite = Resources.Load<Sprite>("Emoji/_" + i);
			if (sprite != null)
			{
				emojiSprites.Add(sprite);
			}
		}
		Application.targetFrameRate = 54;
	}

	private void Start()
	{
		// Bounds must exist before spawning, because GetUniquePositionAI keeps AI out of the
		// visible rectangle.
		SetBounds();
		for (int i = 0; i < 74; i++)
		{
			SpawnAI(Names.Generate());
		}
	}

	public void SpawnPlayer(string name)
	{
		Player = UnityEngine.Object.Instantiate(SnakeControllerPrefab);
		Player.position = GetUniquePosition();
		// Points the player at the arena centre (50, 50), since spawn coordinates run from 5 to
		// 95. For example, from (20, 50) Atan2(0, 30) gives 0 degrees. The turn is skipped only
		// when the position is exactly the origin.
		if (Player.position.sqrMagnitude > 0f)
		{
			Player.TargetForward = Player.ForwardAngle = Mathf.Atan2(50f - Player.position.y, 50f - Player.position.x) * 180f / Mathf.PI;
		}
		Player.SetName(name);
		Player.IsPlayer = true;
		Player.gameObject.SetActive(true);
		Player.SnakePoint = 0;
		MySimpleModManager.ApplySimpleMod(Player);
		// The score starts at zero and is mirrored into CurrentScore, which SpawnAI reads to scale
		// AI sizes.
		MenuManagerScript.CurrentScore = Player.SnakePoint;
		Player.AntennaID = canvasEdit.GetSaveAntennaID();
		Player.Init();
		// Restarts the camera glide from the camera's current position toward the new player (see
		// Update).
		CameraLerpPlayerAmount = 0f;
		CameraStartLerp = Camera.main.transform.position;
		SetBounds();
		AllPlayers.Add(Player);
	}

	private void SpawnAI(string name)
	{
		// max is chosen once, raised to stay 100 below a high player score, and re-rolled on every
		// spawn while that score is under 500. For example, at score 8000 with max 5000, max
		// becomes 7900 and new AI get 10 to 7899 points.
		if (max < 0)
		{
			max = UnityEngine.Random.Range(3500, 7000);
		}
		if (max < MenuManagerScript.CurrentScore - 100)
		{
			max = MenuManagerScript.CurrentScore - 100;
		}
		if (MenuManagerScript.CurrentScore < 500)
		{
			max = UnityEngine.Random.Range(3500, 7000);
		}
		SnakeController snakeController = UnityEngine.Object.Instantiate(SnakeControllerPrefab);
		snakeController.position = GetUniquePositionAI();
		snakeController.SnakePoint = UnityEngine.Random.Range(10, max);
		MySimpleModManager.ApplySimpleMod(snakeController);
		snakeController.TargetForward = snakeController.ForwardAngle = UnityEngine.Random.Range(0, 360);
		snakeController.SetName(name);
		snakeController.Init();
		// Gives values from -4 up to AllAntenna.Length - 1.
		snakeController.AntennaID = UnityEngine.Random.Range(-4, MyAntennaManager.AllAntenna.Length);
		snakeController.gameObject.SetActive(true);
		canvasEdit.LoadRandomOption(snakeController);
		AllPlayers.Add(snakeController);
	}

	public void SpawnPreviewSnake()
	{
		SnakeController snakeController = UnityEngine.Object.Instantiate(SnakeControllerPrefab);
		// Placed far outside the arena, where the menu camera follows it. It is not in AllPlayers,
		// so collisions and eating ignore it.
		snakeController.position = new Vector2(200f, 0f);
		snakeController.SnakePoint = 100;
		MySimpleModManager.ApplySimpleMod(snakeController);
		snakeController.TargetForward = snakeController.ForwardAngle = UnityEngine.Random.Range(0, 360);
		snakeController.SetName(name);
		snakeController.IsPreview = true;
		snakeController.IsPlayer = true;
		snakeController.Init();
		snakeController.gameObject.SetActive(true);
		PreviewSnake = snakeController;
	}

	private Vector2 GetUniquePosition()
	{
		// Tries up to 10000 random points and returns the first one outside every snake's padded
		// bounds widened by 3.3. If all tries fail it returns an unchecked random point. With an
		// empty AllPlayers the first point wins.
		for (int i = 0; i < 10000; i++)
		{
			float x = UnityEngine.Random.Range(5f, 95f);
			float y = UnityEngine.Random.Range(5f, 95f);
			bool isFree = true;
			float padding = 3.3f;
			for (int j = AllPlayers.Count - 1; j >= 0; j--)
			{
				SnakeController snakeController = AllPlayers[j];
				if (x > snakeController.boundMinX_PAD - padding && x < snakeController.boundMaxX_PAD + padding && y > snakeController.boundMinY_PAD - padding && y < snakeController.boundMaxY_PAD + padding)
				{
					isFree = false;
				}
			}
			if (isFree)
			{
				return new Vector2(x, y);
			}
		}
		return new Vector2(UnityEngine.Random.Range(5f, 95f), UnityEngine.Random.Range(5f, 95f));
	}

	private Vector2 GetUniquePositionAI()
	{
		// Makes up to 100 tries for a point outside the rectangle from SetBounds widened by 1, so
		// new AI appear off screen. The fallback is any point.
		for (int i = 0; i < 100; i++)
		{
			float x = UnityEngine.Random.Range(5f, 95f);
			float y = UnityEngine.Random.Range(5f, 95f);
			float padding = 1f;
			if (x < SnakeController.minX - padding || x > SnakeController.maxX + padding || y < SnakeController.minY - padding || y > SnakeController.maxY + padding)
			{
				return new Vector2(x, y);
			}
		}
		return new Vector2(UnityEngine.Random.Range(5f, 95f), UnityEngine.Random.Range(5f, 95f));
	}

	private void Update()
	{
		// In the edit screen the preview wanders near (200, 0). Its turn rate rises by 100 per
		// second up to 800. Once it is within about 0.55 of its target (squared 0.3), a new target
		// within 5 of (200, 0) is picked and the turn rate drops to 200.
		if (MenuManagerScript.CurrentState == MenuManagerScript.STATE.EDIT)
		{
			PreviewSnake.ClearPieces();
			PreviewSnake.MyUpdate();
			PreviewSnake.TurnRate += 100f * Time.deltaTime;
			PreviewSnake.TurnRate = Mathf.Min(800f, PreviewSnake.TurnRate);
			PreviewSnake.NamePlate.text = preview_snake_name;
			if ((PreviewSnake.position - previewTarget).sqrMagnitude < 0.3f)
			{
				previewTarget = new Vector2(200f, 0f);
				previewTarget.x += UnityEngine.Random.Range(-5f, 5f);
				previewTarget.y += UnityEngine.Random.Range(-5f, 5f);
				PreviewSnake.TurnRate = 200f;
			}
			PreviewSnake.TurnTo(previewTarget);
			// Keeps the preview 3.25 units right of screen centre.
			Camera.main.transform.position = (Vector3)PreviewSnake.position + new Vector3(-3.25f, 0f, -10f);
		}
		if (MenuManagerScript.CurrentState == MenuManagerScript.STATE.CONTROLS)
		{
			PreviewSnake.ClearPieces();
			PreviewSnake.MyUpdate();
			PreviewSnake.TurnRate = 800f;
			PreviewSnake.NamePlate.text = preview_snake_name;
			if (PreviewSnake.position.x > 210.2f)
			{
				PreviewSnake.OffsetPosition(-20.4f, 0f);
			}
			if (PreviewSnake.position.x < 189.8f)
			{
				PreviewSnake.OffsetPosition(20.4f, 0f);
			}
			if (PreviewSnake.position.y > 10.2f)
			{
				PreviewSnake.OffsetPosition(0f, -20.4f);
			}
			if (PreviewSnake.position.y < -10.2f)
			{
				PreviewSnake.OffsetPosition(0f, 20.4f);
			}
			if (CanvasJoystick.JoystickHeld)
			{
				PreviewSnake.TargetForward = CanvasJoystick.JoystickAngle;
			}
			if (CanvasJoystick.DashHeld)
			{
				PreviewSnake.TryDash();
			}
			else
			{
				PreviewSnake.IsDash = false;
			}
			// When the smart joystick is shown, its dash state decides last this frame.
			if (MySmartJoystickPreview.gameObject.activeSelf)
			{
				if (MySmartJoystickPreview.Dash)
				{
					PreviewSnake.TryDash();
				}
				else
				{
					PreviewSnake.IsDash = false;
				}
			}
			Camera.main.transform.position = (Vector3)PreviewSnake.position + new Vector3(0f, 0f, -10f);
		}
		// Rewinds the shared pool so pieces are handed out again from index 0 for this frame's
		// snake updates.
		SnakeControllerPrefab.snakePiecePool.Reset();
		for (int i = 0; i < AllPlayers.Count; i++)
		{
			AllPlayers[i].ClearPieces();
		}
		// Input is applied before the player's MyUpdate so it takes effect this frame.
		if (Player != null && !Player.IsDead)
		{
			if (CanvasJoystick.JoystickHeld)
			{
				Player.TargetForward = CanvasJoystick.JoystickAngle;
			}
			if (CanvasJoystick.DashHeld)
			{
				Player.TryDash();
			}
			else
			{
				Player.IsDash = false;
			}
			if (MySmartJoystick.gameObject.activeSelf)
			{
				if (MySmartJoystick.Dash)
				{
					Player.TryDash();
				}
				else
				{
					Player.IsDash = false;
				}
			}
			Player.MyUpdate();
			// Glides the camera from CameraStartLerp toward the player. Each frame closes 6 ×
			// deltaTime of the remaining amount, about 11% at 54 fps, until the amount reaches 1.
			if (CameraLerpPlayerAmount < 1f)
			{
				if (Player != null)
				{
					CameraLerpPlayerAmount = Mathf.Lerp(CameraLerpPlayerAmount, 1f, Time.deltaTime * 6f);
					Camera.main.transform.position = Vector3.Lerp(CameraStartLerp, (Vector3)Player.position + new Vector3(0f, 0f, -10f), CameraLerpPlayerAmount);
				}
			}
			else
			{
				Camera.main.transform.position = (Vector3)Player.position + new Vector3(0f, 0f, -10f);
			}
		}
		// Bounds follow the player's new position before the AI and collision checks.
		SetBounds();
		for (int i = AllPlayers.Count - 1; i >= 0; i--)
		{
			SnakeController snake = AllPlayers[i];
			// The player was updated above. An AI snake without a behaviour is given aiRandom.
			if (!snake.IsPlayer)
			{
				snake.MyUpdate();
				if (snake.CurrentAI != null)
				{
					snake.CurrentAI.MyUpdate();
				}
				else
				{
					snake.SetAI(new aiRandom(snake));
				}
			}
		}
		// Applies piece positions queued during the snake updates above.
		SnakeControllerPrefab.snakePiecePool.UpdateNewPositions();
		for (int i = AllPlayers.Count - 1; i >= 0; i--)
		{
			SnakeController snake = AllPlayers[i];
			if (snake.IsDead)
			{
				continue;
			}
			// Reset each frame so an AI steers away from at most one body point per frame.
			snake.aiTurnOnce = false;
			// A snake that died against one body is not tested against the others.
			for (int j = AllPlayers.Count - 1; j >= 0 && !snake.IsDead; j--)
			{
				SnakeController other = AllPlayers[j];
				if (other.IsDead || i == j)
				{
					continue;
				}
				float x = snake.position.x;
				float y = snake.position.y;
				// Only heads inside the other snake's padded bounds are tested against its points.
				if (!(x > other.boundMinX_PAD) || !(x < other.boundMaxX_PAD) || !(y > other.boundMinY_PAD) || !(y < other.boundMaxY_PAD))
				{
					continue;
				}
				// Both thresholds are squared distances. For example, scales 2 and 2 give a hit
				// distance of (4 × 0.25)² = 1, with avoidance starting below 2.4, or below 2 when
				// the other snake is the player.
				float hitDistance = (snake.SnakeScale + other.SnakeScale) * 0.25f;
				hitDistance *= hitDistance;
				float avoidDistance = 1.4f + hitDistance;
				if (other.IsPlayer)
				{
					avoidDistance = 1f + hitDistance;
				}
				for (int k = other.GoodPositionCount - 1; k >= 0; k--)
				{
					float sqrDistance = (snake.position - other.GoodPositions[k]).sqrMagnitude;
					// AI snakes aim straight away from the near point and notify their AI so it
					// can react.
					if (!snake.IsPlayer && sqrDistance < avoidDistance && !snake.aiTurnOnce)
					{
						snake.TurnTo(snake.position + (snake.position - other.GoodPositions[k]));
						snake.aiTurnOnce = true;
						if (snake.CurrentAI != null)
						{
							snake.CurrentAI.OnChangeDirection();
						}
					}
					if (!(sqrDistance < hitDistance))
					{
						continue;
					}
					// Touching one of the other's first two points is a head-on hit. The snake
					// whose heading points more toward the other dies, and on a tie the other
					// dies.
					if (k <= 1)
					{
						Vector2 position = snake.position;
						Vector2 forward = snake.GetForward();
						Vector2 otherPosition = other.position;
						Vector2 otherForward = other.GetForward();
						Vector2 toOther = otherPosition - position;
						Vector2 toSnake = position - otherPosition;
						float snakeFacing = Vector2.Dot(forward, toOther);
						float otherFacing = Vector2.Dot(otherForward, toSnake);
						if (snakeFacing > otherFacing)
						{
							snake.IsDead = true;
							other.IncreaseKillCount();
						}
						else
						{
							other.IsDead = true;
							snake.IncreaseKillCount();
						}
						break;
					}
					// Any other hit kills the moving snake and credits the owner of the body it
					// struck.
					snake.IsDead = true;
					other.IncreaseKillCount();
					break;
				}
			}
			if (!snake.IsPlayer)
			{
				// An AI within 1.1 of an arena edge gets a random heading, in degrees, pointing
				// back inward.
				Vector2 edgePosition = snake.position;
				if (edgePosition.x > 98.9f)
				{
					snake.TargetForward = UnityEngine.Random.Range(150f, 210f);
				}
				if (edgePosition.x < 1.1f)
				{
					snake.TargetForward = UnityEngine.Random.Range(-30f, 30f);
				}
				if (edgePosition.y > 98.9f)
				{
					snake.TargetForward = UnityEngine.Random.Range(-60f, -120f);
				}
				if (edgePosition.y < 1.1f)
				{
					snake.TargetForward = UnityEngine.Random.Range(60f, 120f);
				}
			}
		}
		// Walks backwards so RemoveAt does not skip entries.
		for (int i = AllPlayers.Count - 1; i >= 0; i--)
		{
			SnakeController deadSnake = AllPlayers[i];
			if (!deadSnake.IsDead)
			{
				continue;
			}
			deadSnake.ClearPieces();
			deadSnake.snakeFace.OnDeath();
			BallsManager.SpawnOnSnakeDeath(deadSnake);
			// The body points are copied before the object is destroyed so they can serve as a
			// collection path.
			List<Vector2> bundle = new List<Vector2>();
			for (int k = 0; k < deadSnake.GoodPositionCount; k++)
			{
				bundle.Add(deadSnake.GoodPositions[k]);
			}
			DeathBundles.Add(bundle);
			if (Player == deadSnake)
			{
				MySmartJoystick.OnPlayerDeath();
				MenuManagerScript.FinalScore = Player.SnakePoint;
				LeaderboardManager.SubmitScore(Player.SnakePoint);
				LeaderboardManager.TryUnlockAchievementsPoints(Player.SnakePoint);
				// A running death count stored under this key feeds the death achievements and the
				// KO submission.
				string key = "__A_A_G_";
				int deathCount = PlayerPrefs.GetInt(key, 0);
				deathCount++;
				PlayerPrefs.SetInt(key, deathCount);
				LeaderboardManager.TryUnlockAchievementsDeaths(deathCount);
				LeaderboardManager.SubmitKOs(deathCount);
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.DEATH);
				// Clearing Player stops input, the camera and SetBounds from using the destroyed
				// snake.
				Player = null;
			}
			else
			{
				// Dead AI are replaced after this loop, half the time under the same name, so the
				// AI count stays level.
				ToSpawnNames.Add(deadSnake.NamePlate.text);
			}
			UnityEngine.Object.Destroy(deadSnake.gameObject);
			AllPlayers.RemoveAt(i);
		}
		if (ToSpawnNames.Count > 0)
		{
			for (int j = 0; j < ToSpawnNames.Count; j++)
			{
				SpawnAI((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? ToSpawnNames[j] : Names.Generate());
			}
			ToSpawnNames.Clear();
		}
		if (DeathBundles.Count > 0)
		{
			for (int k = 0; k < DeathBundles.Count; k++)
			{
				List<Vector2> bundle = DeathBundles[k];
				Vector2 head = bundle[0];
				Vector2 tail = bundle[bundle.Count - 1];
				for (int j = AllPlayers.Count - 1; j >= 0; j--)
				{
					SnakeController collector = AllPlayers[j];
					Vector2 collectorPosition = collector.position;
					float headDistance = (collectorPosition - head).sqrMagnitude;
					float tailDistance = (collectorPosition - tail).sqrMagnitude;
					// A snake within 10 units (squared 100) of either end of a bundle switches to
					// aiCollect, starting from the nearer end.
					if (headDistance < tailDistance && headDistance < 100f)
					{
						collector.SetAI(new aiCollect(collector, bundle, reverse: false));
					}
					else if (tailDistance <= headDistance && tailDistance < 100f)
					{
						collector.SetAI(new aiCollect(collector, bundle, reverse: true));
					}
				}
			}
			DeathBundles.Clear();
		}
		// Checks eating for one third of AllPlayers per frame. For example, with 75 snakes the
		// slices are 0-24, 25-49 and 50-74, and any remainder falls into the last slice.
		eatIndex = (eatIndex + 1) % 3;
		eatIndices[0] = 0;
		eatIndices[3] = AllPlayers.Count;
		eatIndices[1] = eatIndices[3] / 3;
		eatIndices[2] = eatIndices[1] * 2;
		List<BallState> foods = new List<BallState>();
		for (int i = eatIndices[eatIndex]; i < eatIndices[eatIndex + 1]; i++)
		{
			MyBallManager.GetFood(foods, AllPlayers[i].position);
			if (foods.Count > 0)
			{
				AllPlayers[i].snakeFace.EatAll(foods);
				foods.Clear();
			}
		}
		for (int i = AllPlayers.Count - 1; i >= 0; i--)
		{
			AllPlayers[i].snakeFace.UpdateEating();
		}
		// Antennas are batched between StartDraw and EndDraw, with the preview drawn first.
		MyAntennaManager.StartDraw();
		if (PreviewSnake != null)
		{
			MyAntennaManager.Draw(PreviewSnake);
		}
		for (int i = AllPlayers.Count - 1; i >= 0; i--)
		{
			MyAntennaManager.Draw(AllPlayers[i]);
		}
		MyAntennaManager.EndDraw();
		MyLeaderBoardHUD.UpdateHud(this);
	}

	/// <summary>
	/// Publishes the visible world rectangle, centred on the player or else on the camera and
	/// widened by 0.8. For example, orthographic size 5 and aspect 2 give half extents of 10.8 by
	/// 5.8.
	/// </summary>
	public void SetBounds()
	{
		Camera main = Camera.main;
		Vector2 center = main.transform.position;
		if (Player != null)
		{
			center = Player.position;
		}
		float padding = 0.8f;
		float halfHeight = main.orthographicSize;
		float halfWidth = halfHeight * main.aspect;
		halfHeight += padding;
		halfWidth += padding;
		float minX = center.x - halfWidth;
		float maxX = center.x + halfWidth;
		float minY = center.y - halfHeight;
		float maxY = center.y + halfHeight;
		SnakeController.minX = minX;
		SnakeController.maxX = maxX;
		SnakeController.minY = minY;
		SnakeController.maxY = maxY;
	}
}
