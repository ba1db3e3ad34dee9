/*
 * Animates food being eaten by one snake. EatAll credits the points at once and sets each ball
 * sliding from a jittered start to the head, and UpdateEating moves them over half a second, then
 * recycles them. Slots are reused, not removed. A snake outside the view box skips the animation,
 * and OnDeath recycles the balls still in flight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnakeFace : MonoBehaviour
{
	public SnakeController MySnakeController;

	public Transform HeadTransform;

	public Transform PupilLeftTransform;
	public Transform PupilRightTransform;

	/// <summary>
	/// Active false marks a slot free for the next eaten ball.
	/// </summary>
	public class EatingClass
	{
		public bool Active;

		public BallState MyBallState;
		public Vector2 Start;

		public float Alpha;
	}

	List<EatingClass> Eating = new List<EatingClass>();

	public void EatAll(List<BallState> foods)
	{
		Vector2 MyPos = MySnakeController.position;

		// Off-view snakes recycle the balls right away and take all the points in one step.
		if (MyPos.x < SnakeController.minX || MyPos.x > SnakeController.maxX || MyPos.y < SnakeController.minY || MyPos.y > SnakeController.maxY)
		{
			//give me points silly
			foreach(BallState food in foods)
				BallsManager.RecycleNode(food);

			MySnakeController.SnakePoint += foods.Count;
			MySnakeController.UpdateLength();

			return;
		}

		Vector2 rnd = Vector2.one;

		for (int i = foods.Count - 1; i >= 0; --i)
		{
			BallState ballState = foods[i];

			//grab an empty one
			EatingClass freeEating = null;
			for (int k = Eating.Count - 1; k >= 0; k--)
			{
				if (Eating[k].Active == false)
				{
					freeEating = Eating[k];
					break;
				}
			}

			//no free
			if (freeEating == null)
			{
				freeEating = new EatingClass();
				Eating.Add(freeEating);
			}

			//give me points silly
			MySnakeController.SnakePoint++;
			// Length is recomputed after every ball, so it grows one point at a time.
			MySnakeController.UpdateLength();

			if (MySnakeController.IsPlayer == true)
			{
				MenuManagerScript.CurrentScore = MySnakeController.SnakePoint;
			}
			
			freeEating.MyBallState = ballState;
			freeEating.Alpha = 0;

			//apply random offset POS (for preview)

			rnd.x = Mathf.PingPong((1000 + Time.timeSinceLevelLoad) * ballState.PosMod, 0.6f) - 0.3f;
			rnd.y = Mathf.PingPong((500 + Time.timeSinceLevelLoad) * ballState.PosMod * 1.2341f + 33, 0.6f) - 0.3f;

			// Start is the ball's position plus a jitter of -0.3..0.3 on each axis, built from
			// time and the ball's PosMod.
			freeEating.Start = ballState.MyPosition + rnd;
			freeEating.Active = true;
		}
	}

	public void UpdateEating()
	{
		if (Eating.Count > 0)
		{
			for (int i = Eating.Count - 1; i >= 0; --i)
			{
				if (Eating[i].Active == true)
				{
					EatingClass eater = Eating[i];
					// Alpha rises by 2 per second, so each ball takes 0.5 seconds and heads for
					// wherever the head is now.
					eater.Alpha = Mathf.Min(1.0f, eater.Alpha + Time.deltaTime * 2);

					eater.MyBallState.MyPosition = Vector2.Lerp(eater.Start, MySnakeController.position, eater.Alpha);

					// Min clamps Alpha to exactly 1, so this test is reached.
					if (eater.Alpha == 1)
					{
						BallsManager.RecycleNode(eater.MyBallState);
						eater.Active = false;
					}
				}
			}
		}
	}

	public void OnDeath()
	{
		for (int i = Eating.Count - 1; i >= 0; --i)
		{
			if (Eating[i].Active == true)
			{
				BallsManager.RecycleNode(Eating[i].MyBallState);
				Eating[i].Active = false;
			}
		}
	}
}
