/*
 * Static helpers for camera conversions through Camera.main and a floored modulo.
 */
using UnityEngine;

public class Util
{
	public static Vector2 GetMousePositionWorld()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	public static Vector3 WorldToScreenSpace(Vector3 position)
	{
		return Camera.main.WorldToScreenPoint(position);
	}

	public static float nfmod(float a, float b)
	{
		// The result takes the sign of b, so nfmod(-30, 360) gives 330.
		return a - b * Mathf.Floor(a / b);
	}
}
