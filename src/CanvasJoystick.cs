/*
 * Turns pointer events on a UI joystick into static state that other code reads: whether the stick
 * and dash are held, a normalized direction and its angle in degrees. The knob follows the
 * pointer, is clamped within a radius of the back image, and snaps back to the center on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasJoystick : MonoBehaviour {
	public RectTransform buttonBack;
	public RectTransform buttonKnob;
	
	public static bool JoystickHeld;
	public static Vector2 JoystickDirection;
	public static bool DashHeld = false;
	public static float JoystickAngle;
	
	public static void Reset() {
		JoystickHeld = false;
		DashHeld = false;
	}
	
	public void Awake() {
		Reset();
	}
	
	void UpdateJoystickRenderer(PointerEventData pointer) {
		Vector2 newPosition = pointer.position;
		
		Vector2 anchoredPosition = buttonBack.transform.position;//Not really, but close enough.
		Vector2 pointerDirection = newPosition - anchoredPosition;
		// The radius is 48% of the width gap between back and knob, scaled by screen height
		// against 600; e.g. widths 200 and 80 at 1200 high give 120*0.48*2 = 115.2 pixels.
		float radius = ((buttonBack.sizeDelta.x - buttonKnob.sizeDelta.x)*0.48f) * (Screen.height / 600.0f);
		
		// A pointer exactly on the center leaves the direction and angle unchanged, so a zero
		// vector is never normalized.
		if(pointerDirection.sqrMagnitude>0) {
			if(pointerDirection.magnitude > radius) {
				newPosition = anchoredPosition + pointerDirection.normalized * radius;	
			}
			buttonKnob.transform.position = newPosition;
			
			JoystickDirection = pointerDirection.normalized;
			JoystickAngle = Mathf.Atan2(JoystickDirection.y, JoystickDirection.x) * Mathf.Rad2Deg;
		}
		
		JoystickHeld = true;
	}
	
	
	public void PointerDown(BaseEventData data) {
		UpdateJoystickRenderer((PointerEventData)data);
	}
	
	public void Drag(BaseEventData data) {
		UpdateJoystickRenderer((PointerEventData)data);
	}
	
	/// <summary>
	/// Direction and angle keep their last values after release, so readers must check
	/// JoystickHeld.
	/// </summary>
	public void PointerUp(BaseEventData data) {
		JoystickHeld = false;
		buttonKnob.transform.position = buttonBack.transform.position;
	}
	
	public void DashPressed() {
		DashHeld = true;
	}
	
	public void DashReleased() {
		DashHeld = false;
	}
}
