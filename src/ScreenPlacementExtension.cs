/*
 * Moves a GameObject or Transform to one of nine screen anchor points by converting that screen
 * point to world space through a camera. An optional pixel offset insets the point from the chosen
 * edges. The eight public overloads all forward to one private method, defaulting the offset to
 * zero and the camera to Camera.main.
 */
using UnityEngine;

public enum ScreenPosition {
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
}

public static class ScreenPlacementExtension {
	public static void ScreenPlacement(this GameObject target, ScreenPosition position) {
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera) {
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge) {		
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {		
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position) {
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera) {
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge) {		
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {		
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera) {
		Vector3 pos = Vector3.zero;
		
		// ScreenToWorldPoint takes the distance in front of the camera as z; e.g. a camera at z
		// -10 and a target at z 0 give 10, so a camera facing along +z keeps the target on its
		// current z plane.
		float zDist = -renderingCamera.transform.position.z + target.position.z;
		
		// A value outside the nine cases leaves pos at zero and moves the target to the world
		// origin.
		switch(position) {
			case ScreenPosition.UpperLeft:
				// Top rows subtract y from Screen.height, so a positive y moves the point down
				// from the top; e.g. offset (20,30) on a 1080-high screen gives screen point (20,
				// 1050).
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.UpperMiddle:
				// Screen.width / 2 is integer division, so on odd widths the center column rounds
				// down by half a pixel.
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.UpperRight:
				// Right columns subtract x from Screen.width, so a positive x moves the point
				// inward from the right edge.
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDist));
				break;
			
			case ScreenPosition.Left:
				// Middle rows also subtract y from the center, so a positive y moves the point
				// down.
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.Middle:
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.Right:
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zDist));
				break;
			
			case ScreenPosition.LowerLeft:
				// Bottom rows measure y upward from the bottom edge.
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.LowerMiddle:
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, zDist));
				break;
			case ScreenPosition.LowerRight:
				pos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, zDist));
				break;
		}
		
		target.transform.position = pos;
	}
}
