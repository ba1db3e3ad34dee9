/*
 * Curves the snake's heading for 3 to 6 s, then picks a new behaviour.
 */
using System;
using UnityEngine;

public class aiCircle : aiBase
{
	private float burst;

	private float time;

	private float dir;

	private float TurnSpeed;

	public aiCircle(SnakeController _snakeController)
	{
		snakeController = _snakeController;
		time = UnityEngine.Random.Range(3f, 6f);
		dir = ((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 1f : (-1f));
	}

	public override void MyUpdate()
	{
		// burst starts at zero, so the first frame already picks a turn speed of 100 to 399
		// degrees per second and flips direction. This repeats every 0.4 to 1.2 s.
		if ((burst -= Time.deltaTime) < 0f)
		{
			burst = UnityEngine.Random.Range(0.4f, 1.2f);
			TurnSpeed = UnityEngine.Random.Range(100, 400);
			dir = ((dir != 1f) ? 1f : (-1f));
		}
		snakeController.TargetForward += TurnSpeed * dir * Time.deltaTime;
		if ((time -= Time.deltaTime) < 0f)
		{
			SetRandomAI();
		}
	}
}
