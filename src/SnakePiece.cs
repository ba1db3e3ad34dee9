/*
 * Holds one pooled body sprite with its shadow and a position queued for later.
 */
using UnityEngine;

public class SnakePiece : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer spriteRendererShadow;
	public GameObject gameObjectShadow;
	public int SnakeID;
	public bool NewPosition;
	public Vector2 MyNewPosition;
}
