/*
 * Base class for AI steering behaviours attached to a SnakeController. Subclasses override
 * MyUpdate, OnChangeDirection and OnExit.
 */
using System;
using UnityEngine;

public class aiBase
{
	public SnakeController snakeController;

	public aiBase()
	{
	}

	public aiBase(SnakeController _snakeController)
	{
		snakeController = _snakeController;
	}

	public virtual void MyUpdate()
	{
	}

	/// <summary>
	/// Runs OnExit on this behaviour, then replaces the snake's CurrentAI with one of five
	/// behaviours, each with an equal chance.
	/// </summary>
	public void SetRandomAI()
	{
		OnExit();
		int choice = UnityEngine.Random.Range(0, 5);
		if (choice == 0)
		{
			snakeController.CurrentAI = new aiRandom(snakeController);
		}
		else if (choice == 1)
		{
			snakeController.CurrentAI = new aiTargetNearest(snakeController);
		}
		else if (choice == 2)
		{
			snakeController.CurrentAI = new aiWander(snakeController);
		}
		else if (choice == 3)
		{
			snakeController.CurrentAI = new aiZigZag(snakeController);
		}
		else if (choice == 4)
		{
			snakeController.CurrentAI = new aiCircle(snakeController);
		}
	}

	public virtual void OnChangeDirection()
	{
	}

	public virtual void OnExit()
	{
	}
}
