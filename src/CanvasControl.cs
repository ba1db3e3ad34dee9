/*
 * Shows or hides a wall preview and picks which of two joystick layouts is visible, with the
 * choice kept in PlayerPrefs and defaulting to the original layout. Each frame it hides the layout
 * selector images and the exit button while any joystick or dash input is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasControl : MonoBehaviour {
	public GameObject PreviewWalls;
	public GameObject JoystickOriginal;
	public GameObject JoystickSmart;
	public GameObject JoystickSwitch;
	public Image JoystickOriginalImage;
	public Image JoystickSmartImage;
	public GameObject ExitButton;
	public SmartJoystick smartJoystick;
	
	public static bool IsOriginalJoystick() {
		return PlayerPrefs.GetInt("_IsOriginalJoystick", 1) == 1;
	}
	
	public void Open() {
		PreviewWalls.SetActive(true);
		
		ShowJoystick();
	}
	
	public void Close() {
		PreviewWalls.SetActive(false);
	}
	
	private void ShowJoystick() {
		bool isOriginal = IsOriginalJoystick();
		JoystickOriginal.SetActive(isOriginal);
		JoystickSmart.SetActive(!isOriginal);
		JoystickOriginalImage.enabled = isOriginal;
		JoystickSmartImage.enabled = !isOriginal;
		JoystickSwitch.SetActive(isOriginal);
	}
	
	/// <summary>
	/// Checking both the smart joystick's IDs and the static CanvasJoystick flags lets input from
	/// either layout hide the buttons.
	/// </summary>
	void Update() {
		bool hide = false;
		hide = hide || smartJoystick.MoveID != -1;
		hide = hide || smartJoystick.DashID != -1;
		
		hide = hide || CanvasJoystick.DashHeld;
		hide = hide || CanvasJoystick.JoystickHeld;
		
		JoystickOriginalImage.gameObject.SetActive(!hide);
		JoystickSmartImage.gameObject.SetActive(!hide);
		ExitButton.gameObject.SetActive(!hide);
	}
	
	/// <summary>
	/// Any id other than "Original" or "Smart" is ignored, and both recognised ids refresh the
	/// visible layout at once.
	/// </summary>
	public void OnButtonPressed(string id) {
		if(id.Equals("Original")) {
			PlayerPrefs.SetInt("_IsOriginalJoystick", 1);
			ShowJoystick();
		}else if(id.Equals("Smart")) {
			PlayerPrefs.SetInt("_IsOriginalJoystick", 0);
			ShowJoystick();
		}
	}
}
