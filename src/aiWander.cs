/*
 * Leaves the heading untouched for 0.5 to 2 s, then hands over to a random behaviour.
 */
using System;
using UnityEngine;

public class aiWander : aiBase
{
	private float wanderTime;

	public aiWander(SnakeController _snakeController)
	{
		snakeController = _snakeController;
		wanderTime = UnityEngine.Random.Range(0.5f, 2f);
	}

	public override void MyUpdate()
	{
		if ((wanderTime -= Time.deltaTime) < 0f)
		{
			SetRandomAI();
		}
	}
}
