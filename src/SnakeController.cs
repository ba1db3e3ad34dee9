/*
 * Moves one snake and draws it. Each frame, MyUpdate turns the heading toward TargetForward,
 * spends points while dashing, moves the head and records its path in a list of trail nodes.
 * UpdatePieces then has DoGood resample that trail into evenly spaced GoodPositions, drop nodes
 * past the tail and compute bounds. It then takes pooled SnakePiece sprites and colours them from
 * either a pattern or the snake's colour pair, and places the face and name plate at the head. The
 * antenna buffer is fed on the same pass. Points feed UpdateLength, which sets both length and
 * scale, and Init must run after position, ForwardAngle and SnakePoint are set because it seeds
 * the trail behind the head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnakeController : MonoBehaviour
{
	public aiBase CurrentAI;
	public SnakeManager snakeManager;
	public SnakePiecePool snakePiecePool;

	/// <summary>
	/// Set by TryDash and cleared by MyUpdate once no points remain.
	/// </summary>
	public bool IsDash;
	/// <summary>
	/// Seconds left before the next point is charged; each time it drops below zero one charge
	/// happens and it resets to 0.1.
	/// </summary>
	public float DashLength = 0.1f;
	/// <summary>
	/// Countdown in seconds between dash ball drops.
	/// </summary>
	private float dropTicks = 0.3f;
	/// <summary>
	/// Maximum turn in degrees per second.
	/// </summary>
	public float TurnRate = 500.0f;
	public float TargetForward;
	/// <summary>
	/// Heading in degrees, wrapped into 0..360 after every turn step.
	/// </summary>
	public float ForwardAngle;
	/// <summary>
	/// Starts at an impossible angle so the first MyUpdate appends a new trail node instead of
	/// moving one.
	/// </summary>
	private float LastForwardAngle = -1000f;

	/// <summary>
	/// Units per second; dashing multiplies it by 1.95.
	/// </summary>
	private float ForwardSpeed = 3.5f;

	public Vector2 position;

	public TextMesh NamePlate;
	public string SnakeName;
	public int SnakePoint;

	/// <summary>
	/// World units of trail to draw, recomputed from SnakePoint by UpdateLength.
	/// </summary>
	public float SnakeLength = 5;
	public float SnakeScale = 1;

	private List<SnakePiece> pieces = new List<SnakePiece>();

	/// <summary>
	/// Head positions with the newest at the end; DoGood walks it backwards from the end and trims
	/// nodes it never reaches.
	/// </summary>
	private VecList positions = new VecList();

	public int SnakeID = -1;
	public List<Color> colourPattern = new List<Color>();
	public List<Color> colourPatternFade = new List<Color>();
	/// <summary>
	/// -1 means no meme icon is shown, and UpdatePieces then leaves snakeMeme alone.
	/// </summary>
	private int memeIndex = -1;

	//Eyes & Face
	public SnakeFace snakeFace;
	public Transform snakeEyes;
	public Transform snakeEye;
	public Transform snakeEyeAnime;
	public SpriteRenderer snakeMask;
	public Transform snakeMeme;
	public SpriteRenderer[] snakeMemeIcons;

	//Colour
	public Color snakeColor;
	public Color snakeColorFlip;

	//sky boundary (for antenna / AI)
	public static float minX = -1000;
	/// <summary>
	/// Static view box shared by every snake; pieces, faces and pulses outside it are skipped.
	/// </summary>
	public static float minY = -1000;
	public static float maxX = 1000;
	public static float maxY = 1000;

	//antenna has bee left in because of sentimental value

	//antenna power
	private static int ANTENNA_POWER_COUNT = 12;
	/// <summary>
	/// Per-slot values pushed by turn pulses and decayed in UpdateTurn.
	/// </summary>
	public float[] antennaPower = new float[SnakeController.ANTENNA_POWER_COUNT];
	private List<TurnNode> turnNodes = new List<TurnNode>();

	//turn node
	private class TurnNode
	{
		public int index;
		public float power;
	}

	/// <summary>
	/// Reuses the first finished node, or appends one if none is free, and restarts it at slot 0.
	/// </summary>
	private void CreateNewTurnNode(float power)
	{
		//find a disabled one
		TurnNode newTurn = null;

		for (int i = 0; i < turnNodes.Count; ++i)
		{
			if (turnNodes[i].index >= SnakeController.ANTENNA_POWER_COUNT)
			{
				newTurn = turnNodes[i];
				break;
			}
		}

		//didnt find one
		if (newTurn == null)
		{
			newTurn = new TurnNode();
			turnNodes.Add(newTurn);
		}

		newTurn.index = 0;
		newTurn.power = power;
	}

	/// <summary>
	/// Each active node adds power * deltaTime * (40 - 2 * index) to its slot and moves on, so slot
	/// 0 weighs 40 and slot 11 weighs 18.
	/// </summary>
	private void UpdateTurn()
	{
		for (int i = 0; i < turnNodes.Count; ++i)
		{
			TurnNode turnNode = turnNodes[i];

			if (turnNode.index < SnakeController.ANTENNA_POWER_COUNT)
			{
				float power = antennaPower[turnNode.index];
				power += turnNodes[i].power * Time.deltaTime * (40 - turnNode.index * 2);
				antennaPower[turnNode.index] = power;

				turnNode.index++;
			}
		}

		// Every slot decays by 0.7 each call and is clamped to plus or minus (9 - 0.7 * i): within
		// 9 at slot 0 and within 1.3 at slot 11.
		for (int i = 0; i < antennaPower.Length; i++)
			antennaPower[i] = Mathf.Clamp(antennaPower[i] * 0.7f, -9 + i * 0.7f, 9 - i * 0.7f);
	}


	//stats
	private bool KillOnce = false; //at least 1 piece was killed

	/// <summary>
	/// Sample count from the last frame; unless KillOnce is set, DoGood keeps sampling until it
	/// reaches this count, so the tail never shrinks by itself.
	/// </summary>
	public int PreviousGood = 0;
	/// <summary>
	/// Set to 1 when the sample count grows, then eased to 0 so the new tail piece slides out of
	/// the one before it.
	/// </summary>
	private float tailGrowAlpha = 0;

	//boundaries
	public float boundMinX;
	/// <summary>
	/// Extent of the drawn samples, rebuilt by each DoGood call.
	/// </summary>
	public float boundMinY;
	public float boundMaxX;
	public float boundMaxY;

	//bounds pad (version 1.1.9)
	public float boundMinX_PAD;
	/// <summary>
	/// The same extent widened by 1.5 on every side.
	/// </summary>
	public float boundMinY_PAD;
	public float boundMaxX_PAD;
	public float boundMaxY_PAD;

	//AI data
	public bool aiTurnOnce;

	//global static
	public static int GlobalSnakeID = 0;

	public bool IsPlayer = false;
	public bool IsPreview = false;

	public float DistanceMoved = 0;


	/// <summary>
	/// Set by MyUpdate when the head leaves the 0..100 square.
	/// </summary>
	public bool IsDead;

	/// <summary>
	/// Six uppercase hex digits for RGB, written by ColorToHex.
	/// </summary>
	public string colorHex = "";

	//InGame live stats
	public int KillCount = 0;

	//non-player specific stats
	public int AntennaID = -1;
	/// <summary>
	/// True for the player or when the head is within 2 units of the view box.
	/// </summary>
	public bool InAntennaView = false;

	/// <summary>
	/// Colour of the eighth sample from the head while dashing.
	/// </summary>
	public Color DashColor;

	/// <summary>
	/// Only the player's kills are sent on to achievements.
	/// </summary>
	public void IncreaseKillCount()
	{
		KillCount++;

		if (IsPlayer == true)
		{
			LeaderboardManager.TryUnlockAchievementsKills(KillCount);
		}
	}

	//Called at the start of each game and gets all of input positions and spreads them out to actual snake pieces
	public void Init()
	{
		// SnakeLength must match SnakePoint before the trail is sized.
		UpdateLength();
		SnakeID = GlobalSnakeID;
		GlobalSnakeID++;

		snakeFace.MySnakeController = this;

		//Colour for the snake - random
		HSBColor c = HSBColor.FromColor(new Color(0.8f, 0.2f, 0.2f));
		// Hue is offset by a random amount from a fixed reddish base.
		c.h += UnityEngine.Random.Range(0.0f, 1.0f);
		snakeColor = c.ToColor();
		NamePlate.color = snakeColor;
	 	colorHex = ColorToHex(snakeColor);
	 	
		// The flip colour is the same hue with saturation raised by 0.2, used for alternating
		// stripes.
		c.s += 0.2f;
		snakeColorFlip = c.ToColor();

		// Seeds the trail by walking backwards from the head, turning each step another 12 to 35
		// degrees; with SnakeLength 2.5 the loop runs 8 times, at steps of about 1/3 unit.
		Vector2 forward = -GetForward();
		Vector2 move = position;

		List<Vector2> randomPoints = new List<Vector2>();

		for (float i = -SnakeLength; i <= 0.0f; i += 0.333333f)
		{
			forward = Rotate(forward, UnityEngine.Random.Range(12.0f, 35.0f));

			move += forward * 0.3333333f;
			randomPoints.Add(move);
		}

		// Reversed so that the point nearest the head ends up last, matching the newest-at-end
		// order DoGood expects.
		randomPoints.Reverse();

		foreach (Vector2 vec in randomPoints)
			positions.Add(vec);

		// Prevents a turn pulse on the first antenna update.
		LastTurnForwardAngle = ForwardAngle;

		UpdatePieces();
	}


	//enable emoji skin
	public void EnableEmojiSkin(bool enabled)
	{
		if (enabled == true)
		{
			// The upper bound of Random.Range with ints is exclusive, so any sprite in the list can
			// be chosen.
			snakeMask.sprite = snakeManager.emojiSprites[UnityEngine.Random.Range(0, snakeManager.emojiSprites.Count)]; 
		}
		else
		{
			snakeMask.sprite = null;
		}
	}

	public void EnableEyes(bool enabled)
	{
		snakeEyes.gameObject.SetActive(enabled);
	}

	public void EnableEye(bool enabled)
	{
		snakeEye.gameObject.SetActive(enabled);
	}

	public void EnableEyesAnime(bool enabled)
	{
		snakeEyeAnime.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Shows at most one icon, picked at random when enabled, and hides the rest.
	/// </summary>
	public void EnableMeme(bool enabled)
	{
		memeIndex = -1;
		int max = snakeMemeIcons.Length;

		if (enabled == true)
		{
			memeIndex = UnityEngine.Random.Range(0, max);
		}

		for (int i = 0; i < max; i++)
			snakeMemeIcons[i].gameObject.SetActive(i == memeIndex);
	}

	public void SetColor(Color cd)
	{
		//create snakeColorFlip by making colour more saturated
		HSBColor c = HSBColor.FromColor(cd);
		snakeColor = c.ToColor();
		NamePlate.color = snakeColor;
		colorHex = ColorToHex(snakeColor);

		c.s += 0.2f;
		snakeColorFlip = c.ToColor();
	}

	/// <summary>
	/// The outgoing AI gets OnExit before it is replaced.
	/// </summary>
	public void SetAI(aiBase newAI)
	{
		if (CurrentAI != null)
		{
			CurrentAI.OnExit();
		}

		CurrentAI = newAI;
	}

	public void SetName(string name)
	{
		SnakeName = name;
		NamePlate.text = name;
	}

	// changes length variable which determines how long it gets
	public void UpdateLength()
	{
		// Length starts at 2.5, and each tier spends up to its amount of points at its own rate:
		// 300 points give 200 * 0.014 + 100 * 0.009 = 3.7, so SnakeLength is 6.2.
		SnakeLength = 2.5f;

		float points = SnakePoint;

		if (points > 0) 
		{
			points = Deal(points, 200, 0.014f); //1st 200 points is the fastest growth
		}
		if (points > 0) 
		{
			points = Deal(points, 400, 0.009f);
		}
		if (points > 0) 
		{
			points = Deal(points, 1000, 0.007f);
		}
		if (points > 0) 
		{
			points = Deal(points, 2000, 0.005f);
		}

		if (points > 0) 
		{
			points = Deal(points, 4000, 0.003f);
		}
		
		if (points > 0) 
		{
			points = Deal(points, 6000, 0.002f);
		}

		if(points > 0)
		{
			points = Deal(points, 10000, 0.001f);
		}
		
		// Scale starts again from the full point total: 1500 points give 1 + 1000 * 0.0005 + 500 *
		// 0.0004 = 1.7.
		SnakeScale = 1;
		points = SnakePoint;

		if (points > 0) 
		{
			points = DealScale(points, 1000, 0.0005f);
		}
		if (points > 0) 
		{
			points = DealScale(points, 1000, 0.0004f);
		}
		if (points > 0) 
		{
			points = DealScale(points, 1000, 0.0003f);
		}

		if (points > 0)
		{
			points = DealScale(points, 2000, 0.0002f);
		}

		if (points > 0)
		{
			points = DealScale(points, 4000, 0.0001f);
		}

		if (points > 0)
		{
			points = DealScale(points, 10000, 0.00005f);
		}

		if (points > 0)
		{
			points = DealScale(points, 15000, 0.000025f);
		}
	}

	/// <summary>
	/// Adds the spent part to SnakeLength and returns what is left; a result of zero or below makes
	/// UpdateLength skip every later tier.
	/// </summary>
	float Deal(float enter, float amount, float growth)
	{
		float takeOut = Mathf.Min(enter, amount);

		SnakeLength += takeOut * growth;
		return (enter - amount);
	}

	float DealScale(float enter, float amount, float growth)
	{
		float takeOut = Mathf.Min(enter, amount);

		SnakeScale += takeOut * growth;
		return (enter - amount);
	}

	/// <summary>
	/// Color converts to Color32 with 0..255 bytes, and each byte becomes two uppercase hex digits,
	/// so pure red gives FF0000.
	/// </summary>
	string ColorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}

	//rotate a vector2d by degrees
	public Vector2 Rotate(Vector2 v, float degrees)
	{
    	float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
    	float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
    
		float tx = v.x;
    	float ty = v.y;
	    
	    v.x = (cos * tx) - (sin * ty);
    	v.y = (sin * tx) + (cos * ty);
    
  		return v;
	}


	//neg fix mod
	private float nfmod(float a, float b) {
		return (a - b * Mathf.Floor(a / b));
	}

	//attempt to dash
	public void TryDash()
	{
		if (IsPreview == true)
		{
			IsDash = true;
			return;
		}

		if (SnakePoint > 0 || IsPreview == true)
		{
			//need to reset dash length
			if (DashLength <= 0)
			{
				DashLength = 0.1f;
			}

			IsDash = true;
		}
	}

	/// <summary>
	/// Heading at the last antenna update; any difference from it starts a turn pulse.
	/// </summary>
	private float LastTurnForwardAngle = -1000f; 
	public void MyUpdate()
	{
		if (ForwardAngle != TargetForward)
		{
			// DeltaAngle gives the shortest signed difference, so the snake turns the short way,
			// at most TurnRate * deltaTime per frame: 10 degrees at 500 per second and 0.02
			// seconds.
			float Delta = Mathf.DeltaAngle(ForwardAngle, TargetForward);
			float speed = Mathf.Min(Mathf.Abs(Delta), TurnRate * Time.deltaTime) * Mathf.Sign(Delta);

			ForwardAngle += speed;
			ForwardAngle = nfmod(ForwardAngle, 360);
		}

		if (IsDash == true)
		{
			if (SnakePoint > 0 || IsPreview == true)
			{
				//drop balls
				if (IsPreview == false)
				{
					// Every 0.3 seconds a dash ball is dropped at the tail position that
					// ClearPieces saved.
					dropTicks -= Time.deltaTime;
					if (dropTicks < 0)
					{
						dropTicks = 0.3f;
						if (IsPreview == false)
						{
							BallsManager.SpawnDash(this, LastEndPosition);
						}
					}

					DashLength -= Time.deltaTime;
				}

				if (DashLength < 0)
				{
					KillOnce = true;
					DashLength = 0.1f;

					// Each charge costs 1 + SnakePoint / 600 in integer division, so 1300 points
					// lose 3.
					int prevSnakePoint = SnakePoint;

					SnakePoint -= 1 + (SnakePoint / 600);

					if (IsPreview == true)
					{
						SnakePoint = prevSnakePoint;
					}

					UpdateLength();

					if (IsPlayer == true)
					{
						MenuManagerScript.CurrentScore = SnakePoint;
					}
				}
			}
			else
			{
				// With no points left the dash ends.
				IsDash = false;
			}
		}

		float speedMod = IsDash ? 1.95f : 1.0f;

		float MoveAmount = Time.deltaTime * ForwardSpeed * speedMod;
		DistanceMoved += MoveAmount;

		position += GetForward() * MoveAmount;

		//update the trail line
		if (LastForwardAngle != ForwardAngle)
			positions.Add(position);
		else
			positions.ChangeLast(position);

		// A straight run slides the last node forward; only a heading change appends a node, which
		// keeps the trail short.
		LastForwardAngle = ForwardAngle;

		//out of bounds
		if (position.x < 0 || position.x > 100 || position.y < 0 || position.y > 100)
		{
			// Only flags death; the rest of the frame still runs.
			IsDead = true;
		}

		UpdatePieces();
	}

	//offset position (used in preview)
	public void OffsetPosition(float x, float y)
	{
		Vector2 delta = new Vector2(x, y);
		position += delta;

		VecList.VecNode enumerator = positions.first;

		while(enumerator != null)
		{
			enumerator.data += delta;
			enumerator = enumerator.next;
		}
	}

	/// <summary>
	/// Tail position saved by ClearPieces; it starts far away until the first pieces exist.
	/// </summary>
	Vector2 LastEndPosition = new Vector2(0, 1000);

	/// <summary>
	/// Parks each piece at (0,125) with NewPosition set and forgets it; UpdatePieces only appends,
	/// so this must run between frames or the list keeps old pieces.
	/// </summary>
	public void ClearPieces()
	{
		if (pieces.Count > 0)
		{
			LastEndPosition = pieces[pieces.Count - 1].transform.position;

			for (int i = pieces.Count - 1; i >= 0; i--)
			{
				SnakePiece piece = pieces[i];

				piece.MyNewPosition = new Vector3(0, 125);
				piece.NewPosition = true;
			}

			pieces.Clear();
		}
	}

	public int GoodPositionsCap = 512;
	/// <summary>
	/// Sample buffer that grows by doubling; GoodPositionCount is reset to 0 before each DoGood.
	/// </summary>
	public Vector2[] GoodPositions = new Vector2[512];
	public int GoodPositionCount = 0;

	/// <summary>
	/// Whether the face was last placed inside the view, so it is moved away only once on leaving.
	/// </summary>
	bool isIn = false;

	/// <summary>
	/// Walks the trail from its newest node back, dropping a sample every 0.15 * SnakeScale units
	/// with the first at the head node, until SnakeLength is used up. At scale 1 and length 6.2
	/// that gives about 42 samples. The trail needs at least two nodes.
	/// </summary>
	void DoGood()
	{
		float size = 0.15f * SnakeScale;
		float length = SnakeLength;

		float draw = 0.0f;
		Vector2 good = new Vector2();

		bool runLooper = true;

		// Drops by one for each segment visited; what remains afterwards is the number of older
		// nodes never reached, which are handed to KillNodes.
		int removeCount = positions.Count - 1;
		VecList.VecNode node = positions.end;

		Vector2 start = node.data;
		float dx = start.x;
		float dy = start.y;
		node = node.prev;
		int tries = 0;

		// Extremes are set so the first sample overwrites them.
		boundMinX = float.MaxValue;
		boundMinY = float.MaxValue;
		boundMaxX = float.MinValue;
		boundMaxY = float.MinValue;

		do
		{
			float start_dx = dx;
			float start_dy = dy;
			Vector2 end = node.data;
			dx = end.x;
			dy = end.y;
			node = node.prev;

			float vX = start_dx - dx;
			float vY = start_dy - dy;
			float magnitude = Mathf.Sqrt(vX * vX + vY * vY);

			// Distance left on this segment measured from its older end; Alpha = remainder /
			// magnitude puts the sample that far along, with 1 at the newer end.
			float remainder = magnitude;

			//cut this piece up into... um boxes man

			while (remainder > 0)
			{
				// If the segment can't cover the distance owed to the next sample, the shortfall
				// carries into the next segment through draw.
				if (remainder >= draw)
				{
					remainder -= draw;
					length -= draw;

					float Alpha = remainder / magnitude;
					float gx = dx;
					float gy = dy;

					float goodX = good.x = gx + (start_dx - gx) * Alpha;
					float goodY = good.y = gy + (start_dy - gy) * Alpha;

					if (GoodPositionCount == GoodPositionsCap)
					{
						GoodPositionsCap *= 2;

						Vector2[] nGoodPositions = new Vector2[GoodPositionsCap];

						for (int i = 0; i < GoodPositions.Length; i++)
						{
							nGoodPositions[i] = GoodPositions[i];
						}

						GoodPositions = nGoodPositions;
					}

					GoodPositions[GoodPositionCount++] = good;

					//calculate the bounds here
					if (goodX < boundMinX) boundMinX = goodX;
					if (goodX > boundMaxX) boundMaxX = goodX;

					if (goodY < boundMinY) boundMinY = goodY;
					if (goodY > boundMaxY) boundMaxY = goodY;

					// Only the first sample is placed at distance 0; every later one waits for a
					// full spacing.
					draw = size;

					// After a dash charge the trail may stop short and shrink; otherwise it also
					// keeps going until last frame's sample count is reached.
					if (KillOnce == true)
					{
						//if its close enough to end of snake
						if (length <= 0)
						{
							runLooper = false;
							break;
						}
					}
					else
					{
						if (length <= 0 && GoodPositionCount >= PreviousGood)
						{
							runLooper = false;
							break;
						}
					}
				}
				else
				{
					draw -= remainder;
					length -= remainder;

					//if its close enough to end of snake
					if (KillOnce == true)
					{
						//if its close enough to end of snake
						if (length <= 0)
						{
							runLooper = false;
						}
					}
					else
					{
						if (length <= 0 && GoodPositionCount >= PreviousGood)
						{
							runLooper = false;
						}
					}

					break;
				}
			}

			// Stops before the oldest node so at least one node is always left to trim against.
			if ((removeCount -= 1) < 1)
			{
				runLooper = false;
			}

		} while (runLooper && node != null);

		if (removeCount > 0)
			positions.KillNodes(removeCount);

		//the pad bounds for antenna (a bit extra for sides so no one notices)
		boundMinX_PAD = boundMinX - 1.5f;
		boundMaxX_PAD = boundMaxX + 1.5f;

		boundMinY_PAD = boundMinY - 1.5f;
		boundMaxY_PAD = boundMaxY + 1.5f;
	}

	void UpdatePieces()
	{
		//calculate the length i want to draw
		GoodPositionCount = 0;
		DoGood();

		// Shrinking is allowed for one frame per dash charge.
		KillOnce = false;

		if (GoodPositionCount != PreviousGood)
		{
			if (GoodPositionCount > PreviousGood)
			{
				//usually only 1 extra
				tailGrowAlpha = 1;
			}

			PreviousGood = GoodPositionCount;
		}

		// The last sample is pulled fully onto the one before it, then released at 2 *
		// ForwardSpeed per second, which is about 0.14 seconds at the default speed.
		if (tailGrowAlpha > 0)
		{
			Vector2 last = GoodPositions[GoodPositionCount - 1];
			Vector2 toMove = GoodPositions[GoodPositionCount - 2];

			last = Vector2.Lerp(last, toMove, tailGrowAlpha);
			GoodPositions[GoodPositionCount - 1] = last;

			tailGrowAlpha = Mathf.Max(0, tailGrowAlpha - Time.deltaTime * ForwardSpeed * 2);
		}

		//out of bounds
		if ((boundMaxY >= SnakeController.minY && boundMinY <= SnakeController.maxY && boundMaxX >= SnakeController.minX && boundMinX <= SnakeController.maxX || IsPlayer == true))
		{
			// Pieces are built only when the sample bounds overlap the view box, or always for the
			// player.
			Vector3 scale = Vector3.one * 0.5f * SnakeScale;

			if (colourPattern.Count > 0)
			{
				if (IsDash == true)
				{
					// Dash hue starts from the snake's hue shifted by distance moved, then
					// advances 0.03 per piece for a moving rainbow.
					HSBColor hsbColor = HSBColor.FromColor(snakeColor);
					hsbColor.h = Util.nfmod(hsbColor.h - DistanceMoved * 0.25f, 1.0f);

					if (ButtonQuality.EnabledHD() == false)
						hsbColor.a = 0.5f;

					// Pattern index counts up from the head and wraps at the pattern size.
					int pos = -1;
					int max = colourPattern.Count;

					for (int i = GoodPositionCount - 1; i >= 0; i--)
					{
						// As i counts down, the buffer index counts up from the head at 0 to the
						// tail.
						Vector2 vec = GoodPositions[GoodPositionCount - i - 1];
						pos++; //wrap saves us from doing crap with remainder
						if (pos >= max)
							pos = 0;

						// The pattern index has already moved, so skipped pieces don't shift the
						// colours of the pieces shown.
						if (vec.x < SnakeController.minX || vec.x > SnakeController.maxX || vec.y < SnakeController.minY || vec.y > SnakeController.maxY)
							continue;

						SnakePiece piece = snakePiecePool.GrabPiece();
						piece.SnakeID = SnakeID;

						//moving dash effect
						hsbColor.h = (hsbColor.h + 0.03f) % 1.0f;
						// This parity always gives the head sample the faded shade and alternates
						// from there, so stripes stay fixed to the head as the length changes.
						piece.spriteRendererShadow.color = ((i - (GoodPositionCount % 2)) % 2) == 0 ? colourPattern[pos] : colourPatternFade[pos];
						piece.spriteRenderer.color = hsbColor.ToColor();

						piece.transform.localScale = scale;

						piece.MyNewPosition = vec;
						piece.NewPosition = true;

						pieces.Add(piece);

						// i at count minus 8 maps to buffer index 7.
						if (i == GoodPositionCount - 8)
						{
							DashColor = piece.spriteRenderer.color;
						}
					}
				}
				else
				{
					int pos = -1;
					int max = colourPattern.Count;

					for (int i = GoodPositionCount - 1; i >= 0; i--)
					{
						Vector2 vec = GoodPositions[GoodPositionCount - i - 1];
						pos++; //wrap saves us from doing crap with remainder
						if (pos >= max)
							pos = 0;

						if (vec.x < SnakeController.minX || vec.x > SnakeController.maxX || vec.y < SnakeController.minY || vec.y > SnakeController.maxY)
							continue;

						SnakePiece piece = snakePiecePool.GrabPiece();
						piece.SnakeID = SnakeID;

						piece.spriteRenderer.color = ((i - (GoodPositionCount % 2)) % 2) == 0 ? colourPattern[pos] : colourPatternFade[pos];

						//set color pattern border to black just for this
						piece.spriteRendererShadow.color = Color.black;
						piece.transform.localScale = scale;

						piece.MyNewPosition = vec;
						piece.NewPosition = true;

						pieces.Add(piece);
					}
				}
			}
			else
			{
				if (IsDash == true)
				{
					HSBColor hsbColor = HSBColor.FromColor(snakeColor);
					hsbColor.h = Util.nfmod(hsbColor.h - DistanceMoved * 0.25f, 1.0f);

					if (ButtonQuality.EnabledHD() == false)
						hsbColor.a = 0.3f;

					//custom positions for maximum effect :D
					for (int i = GoodPositionCount - 1; i >= 0; i--)
					{
						Vector2 vec = GoodPositions[GoodPositionCount - i - 1];
						if (vec.x < SnakeController.minX || vec.x > SnakeController.maxX || vec.y < SnakeController.minY || vec.y > SnakeController.maxY)
							continue;

						SnakePiece piece = snakePiecePool.GrabPiece();
						piece.SnakeID = SnakeID;

						//moving dash effect
						hsbColor.h = (hsbColor.h + 0.03f) % 1.0f;
						// This parity always gives the head sample snakeColorFlip and alternates
						// toward the tail.
						piece.spriteRendererShadow.color = (i % 2 == (GoodPositionCount % 2 == 1 ? 1 : 0)) ? snakeColor : snakeColorFlip;
						piece.spriteRenderer.color = hsbColor.ToColor();
						piece.transform.localScale = scale;

						piece.MyNewPosition = vec;
						piece.NewPosition = true;

						pieces.Add(piece);

						if (i == GoodPositionCount - 8)
						{
							DashColor = piece.spriteRenderer.color;
						}
					}
				}
				else
				{
					for (int i = GoodPositionCount - 1; i >= 0; i--)
					{
						Vector2 vec = GoodPositions[GoodPositionCount - i - 1];

						if (vec.x < SnakeController.minX || vec.x > SnakeController.maxX || vec.y < SnakeController.minY || vec.y > SnakeController.maxY)
							continue;

						SnakePiece piece = snakePiecePool.GrabPiece();
						piece.SnakeID = SnakeID;

						piece.spriteRenderer.color = (i % 2 == (GoodPositionCount % 2 == 1 ? 1 : 0)) ? snakeColor : snakeColorFlip;

						//set color pattern border to black just for this
						piece.spriteRendererShadow.color = Color.black;
						piece.transform.localScale = scale;

						piece.MyNewPosition = vec;
						piece.NewPosition = true;

						pieces.Add(piece);
					}
				}
			}
		}

		//if in bounds
		if (IsPlayer == true || (position.x > minX && position.x < maxX && position.y > minY && position.y < maxY + 0.3f + 0.2 * SnakeScale))
		{
			// The face is placed when the head is in the view box, with extra room at the top that
			// grows with scale.
			NamePlate.transform.position = position + new Vector2(0, -0.8f * SnakeScale);

			// Sample 0 is the newest trail node, so the face sits on the first piece.
			snakeFace.HeadTransform.position = GoodPositions[0];
			snakeFace.HeadTransform.localScale = Vector3.one * 0.5f * SnakeScale;

			ForwardAngle = Util.nfmod(ForwardAngle, 360);

			snakeEyes.eulerAngles = new Vector3(0, 0, ForwardAngle);
			snakeEyeAnime.eulerAngles = new Vector3(0, 0, ForwardAngle);
			snakeEye.eulerAngles = new Vector3(0, 0, ForwardAngle);

			//mask in graphics
			if (ForwardAngle < 90 || ForwardAngle > 270)
			{
				// Headings facing right keep the mask upright; facing left, it is turned a further
				// 180 degrees and mirrored so it doesn't appear upside down.
				snakeMask.transform.eulerAngles = new Vector3(0, 0, ForwardAngle);
				snakeMask.transform.localScale = new Vector3(1, 1, 1);

				if (memeIndex > -1)
				{
					snakeMeme.eulerAngles = new Vector3(0, 0, ForwardAngle);
					snakeMeme.localScale = new Vector3(1, 1, 1);
				}
			}
			else
			{
				snakeMask.transform.eulerAngles = new Vector3(0, 0, ForwardAngle + 180);
				snakeMask.transform.localScale = new Vector3(-1, 1, 1);

				if (memeIndex > -1)
				{
					snakeMeme.eulerAngles = new Vector3(0, 0, ForwardAngle + 180);
					snakeMeme.localScale = new Vector3(-1, 1, 1);
				}
			}

			isIn = true;
		}
		else if (isIn == true)
		{
			// Moved well outside the view once, instead of every frame.
			NamePlate.transform.position = new Vector2(0, 200);
			snakeFace.HeadTransform.position = new Vector2(0, 200);

			isIn = false;
		}

		//antenna view here
		if (IsPlayer == true || (position.x > minX - 2 && position.x < maxX + 2 && position.y > minY - 2 && position.y < maxY + 2))
		{
			InAntennaView = true;

			if (IsDash == true)
			{
				// A steady wiggle pulse between -2 and 2, twice as fast while dashing.
				CreateNewTurnNode((Mathf.PingPong(Time.timeSinceLevelLoad * 8, 2) - 1) * 2);
			}
			else
			{
				CreateNewTurnNode((Mathf.PingPong(Time.timeSinceLevelLoad * 4, 2) - 1) * 2);
			}
			
			//create new turn
			if (LastTurnForwardAngle != ForwardAngle)
			{
				// The pulse strength is the signed heading change since the last update.
				CreateNewTurnNode(Mathf.DeltaAngle(ForwardAngle, LastTurnForwardAngle));
			}

			//update end
			UpdateTurn();
			LastTurnForwardAngle = ForwardAngle;
		}
		else
		{
			InAntennaView = false;
		}
	}

	/// <summary>
	/// Only sets the goal heading; MyUpdate turns toward it gradually, and a target on the head
	/// leaves it unchanged.
	/// </summary>
	public void TurnTo(Vector2 target)
	{
		Vector2 turnTo = target - position;

		if (turnTo.sqrMagnitude > 0)
			TargetForward = Mathf.Atan2(turnTo.y, turnTo.x) * 180.0f / Mathf.PI;
	}

	/// <summary>
	/// 0 degrees points along +x and 90 along +y.
	/// </summary>
	public Vector2 GetForward()
	{
		float rads = ForwardAngle * Mathf.PI / 180.0f;

		return new Vector2(Mathf.Cos(rads), Mathf.Sin(rads));
	}

	/// <summary>
	/// Both colour lists grow together, so UpdatePieces can index them with the same pattern
	/// position.
	/// </summary>
	public void AddColorPattern(Color c)
	{
		colourPattern.Add(c);

		//create shadows
		HSBColor hsbColor = HSBColor.FromColor(c);

		hsbColor.s -= 0.2f;

		colourPatternFade.Add(hsbColor.ToColor());
	}
}
