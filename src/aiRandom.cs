/*
 * Picks a fresh random heading every 1 to 1.7 s, with the first after 0.4 to 0.7 s, for 3 to 6 s
 * in all.
 */
using System;
using UnityEngine;

public class aiRandom : aiBase
{
	private float burst;

	private float time;

	public aiRandom(SnakeController _snakeController)
	{
		snakeController = _snakeController;
		time = UnityEngine.Random.Range(3f, 6f);
		burst = UnityEngine.Random.Range(0.4f, 0.7f);
	}

	public override void MyUpdate()
	{
		if ((burst -= Time.deltaTime) <= 0f)
		{
			snakeController.TargetForward = UnityEngine.Random.Range(0f, 360f);
			burst = UnityEngine.Random.Range(1f, 1.7f);
		}
		if ((time -= Time.deltaTime) <= 0f)
		{
			SetRandomAI();
		}
	}

	/// <summary>
	/// After an avoidance turn, the next random heading comes sooner, in 0.4 to 1 s.
	/// </summary>
	public override void OnChangeDirection()
	{
		burst = UnityEngine.Random.Range(0.4f, 1f);
	}
}
