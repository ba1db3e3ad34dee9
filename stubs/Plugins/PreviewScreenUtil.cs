// Stand-in for the preview plug-in's screen helper: an object's sprite bounds on the screen, in pixels.
using UnityEngine;

public static class PreviewScreenUtil
{
	/// <summary>A sprite is one world unit across at scale 1; an object without one has empty bounds.</summary>
	public static Rect getObjectBounds(GameObject target)
	{
		if (target.GetComponent<SpriteRenderer>() == null) return new Rect();
		Vector3 half = target.transform.localScale * 0.5f;
		half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), 0);
		Vector3 min = Camera.main.WorldToScreenPoint(target.transform.position - half);
		Vector3 max = Camera.main.WorldToScreenPoint(target.transform.position + half);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
