/*
 * Swings the heading 70 degrees back and forth every 0.4 to 1 s for 3 to 6 s.
 */
using System;
using UnityEngine;

public class aiZigZag : aiBase
{
	private float burst;

	private float time;

	private float dir;

	public aiZigZag(SnakeController _snakeController)
	{
		snakeController = _snakeController;
		time = UnityEngine.Random.Range(3f, 6f);
		dir = ((UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 1f : (-1f));
	}

	public override void MyUpdate()
	{
		if ((burst -= Time.deltaTime) < 0f)
		{
			burst = UnityEngine.Random.Range(0.4f, 1f);
			// Alternating +70 and -70 keeps the heading between two values, for example 90 and
			// 160.
			snakeController.TargetForward += 70f * dir;
			dir = ((dir != 1f) ? 1f : (-1f));
		}
		if ((time -= Time.deltaTime) < 0f)
		{
			SetRandomAI();
		}
	}
}
