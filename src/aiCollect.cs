/*
 * Steers a snake along a dead snake's body points, in forward or reverse order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class aiCollect : aiBase
{
	private float time;

	private int index;

	private List<Vector2> Targets;

	private bool isReverse;

	public aiCollect(SnakeController _snakeController, List<Vector2> DeathBundle, bool reverse)
	{
		snakeController = _snakeController;
		time = UnityEngine.Random.Range(7f, 12f);
		Targets = DeathBundle;
		index = ((!reverse) ? 0 : (DeathBundle.Count - 1));
		isReverse = reverse;
	}

	public override void MyUpdate()
	{
		Vector2 position = snakeController.position;
		float sqrMagnitude = (Targets[index] - position).sqrMagnitude;
		// A point counts as reached within about 0.45 units (squared 0.2). Collecting ends after
		// the last point or after 7 to 12 s.
		if (sqrMagnitude < 0.2f)
		{
			index += ((!isReverse) ? 1 : (-1));
		}
		if (index < 0 || index >= Targets.Count)
		{
			SetRandomAI();
		}
		else
		{
			snakeController.TurnTo(Targets[index]);
		}
		if ((time -= Time.deltaTime) < 0f)
		{
			SetRandomAI();
		}
	}

	/// <summary>
	/// Any avoidance turn from the collision pass ends collecting.
	/// </summary>
	public override void OnChangeDirection()
	{
		SetRandomAI();
	}
}
