/*
 * Dashes toward the nearest other snake for 3 to 6 s, aiming just ahead of it along its heading,
 * then clears dash and picks a new behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class aiTargetNearest : aiBase
{
	private float time;

	public aiTargetNearest(SnakeController _snakeController)
	{
		snakeController = _snakeController;
		time = UnityEngine.Random.Range(3f, 6f);
	}

	public override void MyUpdate()
	{
		snakeController.TryDash();
		// Makes a linear scan over all snakes by squared distance. With no other snake, the
		// heading is left alone.
		List<SnakeController> allPlayers = snakeController.snakeManager.AllPlayers;
		SnakeController nearest = null;
		float nearestDistance = float.MaxValue;
		int i = allPlayers.Count - 1;
		while (i >= 0)
		{
			SnakeController candidate = allPlayers[i];
			if (candidate != snakeController)
			{
				Vector2 offset = candidate.position - snakeController.position;
				float sqrMagnitude = offset.sqrMagnitude;
				if (sqrMagnitude < nearestDistance)
				{
					nearestDistance = sqrMagnitude;
					nearest = candidate;
				}
			}
			i--;
		}
		if (nearest != null)
		{
			float angle = nearest.ForwardAngle * Mathf.Deg2Rad;
			Vector2 forward = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
			float radius = (nearest.SnakeScale + snakeController.SnakeScale) * 0.25f;
			radius = Mathf.Sqrt(radius * radius);
			// The lead is 0.2 plus a quarter of both scales, so scales 2 and 2 give a point 1.2
			// units ahead.
			float lead = 0.2f + radius;
			snakeController.TurnTo(nearest.position + forward * lead);
		}
		if ((time -= Time.deltaTime) <= 0f)
		{
			snakeController.IsDash = false;
			SetRandomAI();
		}
	}

	/// <summary>
	/// Also clears dash when this behaviour is replaced through SetRandomAI.
	/// </summary>
	public override void OnExit()
	{
		snakeController.IsDash = false;
	}
}
