/*
 * Keeps a reusable list of body pieces shared by all snakes. Reset rewinds the hand-out index each
 * frame. GrabPiece returns the next piece and grows the list when it runs out, and
 * UpdateNewPositions applies the positions pieces have queued through NewPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnakePiecePool : MonoBehaviour
{
	public SnakePiece Prefab;
	[HideInInspector]
	public List<SnakePiece> snakePiecesPool = new List<SnakePiece>();
	public int index;

	public void Awake()
	{
		for (int i = 0; i < 500; i++)
		{
			SnakePiece snakePiece = UnityEngine.Object.Instantiate(Prefab);
			snakePiece.name = "s";
			// Earlier pieces sort above later ones: piece 0 gets 29000 and piece 499 gets 28501.
			snakePiece.spriteRenderer.sortingOrder = 29000 - i;
			snakePiecesPool.Add(snakePiece);
		}
	}

	public void Reset()
	{
		index = 0;
	}

	public SnakePiece GrabPiece()
	{
		if (index >= snakePiecesPool.Count)
		{
			SnakePiece snakePiece = UnityEngine.Object.Instantiate(Prefab);
			snakePiece.name = "s";
			snakePiece.spriteRenderer.sortingOrder = 29000 - index;
			snakePiecesPool.Add(snakePiece);
		}
		return snakePiecesPool[index++];
	}

	public void UpdateNewPositions()
	{
		for (int i = snakePiecesPool.Count - 1; i >= 0; i--)
		{
			SnakePiece snakePiece = snakePiecesPool[i];
			if (snakePiece.NewPosition)
			{
				snakePiece.transform.position = snakePiece.MyNewPosition;
				snakePiece.NewPosition = false;
			}
		}
	}
}
