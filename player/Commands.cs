/*
 * Turns one text command at a time into the call that a touch, a key or a tap on a scene button or
 * field would make on the objects the scene built, and answers with an empty string on success or
 * a short message otherwise. Execute dispatches on the first word. A missing word or a number that
 * does not parse ends in the same "unknown command" reply. Handlers run through Run, so their
 * exceptions are logged and the next command still runs. Buttons and fields act only while their
 * canvas group is interactable and their object is active. Touches keep each finger's last
 * position between calls to fill the pointer delta.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using STATE = MenuManagerScript.STATE;

/// <summary>
/// The device's part: each command does what the scene's button, field or event trigger does, or what a
/// finger, the back key or the system does.
/// </summary>
public partial class Scene
{
	/// <summary>
	/// Last known screen position of each pointer id that is down or dragging; an id is added on
	/// its first down or drag and removed on up.
	/// </summary>
	readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

	public string Execute(string line)
	{
		// Empty entries are dropped, so repeated spaces between words do not shift the arguments.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		try
		{
			switch (w[0])
			{
				case "frames":
					// Runs up to N frames and stops early once a quit is requested; zero or a
					// negative count runs none.
					for (int i = int.Parse(w[1]); i > 0 && !Host.QuitRequested; i--) Host.Frame();
					return "";
				case "press":
					return Press(w[1], w.Length > 2 ? w[2] : null);
				case "type":
					// The line is split again into at most three parts so the text keeps its inner
					// spaces: "type Name Big Snake" gives the field Name and the text "Big Snake",
					// and a missing text gives "".
					return Type(w[1], line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2) ?? "");
				case "touch":
					// Takes touch phase x y and an optional pointer id that defaults to 0.
					return Touch(w[1], Number(w[2]), Number(w[3]), w.Length > 4 ? int.Parse(w[4]) : 0);
				// The guard sends any other word after dash, such as "dash left", out of the
				// switch to the unknown command reply.
				case "dash" when w[1] == "down" || w[1] == "up":
					CanvasJoystick pad = ActiveJoystick().pad;
					if (pad == null) return "no dash button on this screen";
					// Only the original pad has a dash button; with the smart joystick shown,
					// ActiveJoystick returns no pad.
					Run(w[1] == "down" ? pad.DashPressed : pad.DashReleased);
					return "";
				case "key" when w[1] == "escape":
					// Unlike the button commands, this runs one frame right after the key press.
					Host.PressKey(KeyCode.Escape);
					Host.Frame();
					return "";
				case "pause":
				case "resume":
					Host.Pause(w[0] == "pause");
					return "";
				case "show":
					return Show();
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
		{
		}
		// Reached both when no case matches and after a caught parse error; any other exception is
		// not caught here.
		return "unknown command: " + line.Trim();
	}

	/// <summary>
	/// Parses with the invariant culture, so "1.5" is read the same on every system locale.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>What Unity's event system does with a handler's exception: it is logged and the game goes on.</summary>
	static void Run(Action action)
	{
		try { action(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	string Press(string button, string arg)
	{
		int n = 0;
		// n stays 0 when arg is null or not a whole number; the cases that need a number test
		// number as well as n.
		bool number = int.TryParse(arg, out n);
		// Menu buttons use the menu's canvas group; each case on another screen replaces it with
		// the group that holds its button.
		CanvasGroup screen = Menu.cgMenu;
		GameObject target = null;
		Action action;
		switch (button)
		{
			case "Play": case "Leaderboard": case "Achievements": case "Rate": case "Facebook": case "Edit": case "EnterControl":
				action = () => Menu.OnButtonPressed(button);
				break;
			case "Quality":
				action = Quality.ToggleQuality;
				break;
			case "ModPanel":
				action = Mods.OnButtonPressedShowToggle;
				break;
			// An index outside 0..ModNodes.Length-1 fails the guard and gets the unknown button
			// reply.
			case "Mod" when number && n >= 0 && n < Mods.ModNodes.Length:
				target = Mods.ModNodes[n].gameObject;
				action = () => Mods.OnButtonPressed(Mods.ModNodes[n]);
				break;
			case "ExitEdit": case "ExitControl":
				screen = button == "ExitEdit" ? Menu.cgEdit : Menu.cgControl;
				action = () => Menu.OnButtonPressed(button);
				break;
			case "Option" when number && n >= 0 && n < Edit.optionButtons.Length:
				screen = Menu.cgEdit;
				action = () => Edit.OptionPressed(n);
				break;
			case "Color": case "Add": case "Remove": case "More": case "Less":
				// Looks for an active ColorButton with id n among all the host's objects, so a
				// slot on a hidden screen is not found.
				ColorButton slot = Host.Objects.Select(o => o.GetComponent<ColorButton>()).FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy && c.id == n);
				if (!number || slot == null) return "no colour slot " + arg;
				screen = Menu.cgEdit;
				// The sub-button is the target, so a hidden Add, Remove, More or Less button fails
				// the check below even when its slot is shown.
				target = button == "Color" ? slot.gameObject : button == "Add" ? slot.ButtonAdd : button == "Remove" ? slot.ButtonRemove : button == "More" ? slot.MoreButton : slot.LessButton;
				action = button == "Color" ? () => Edit.OnButtonColorPressed(slot) : button == "Add" ? () => Edit.OnButtonAddPressed(slot)
					: button == "Remove" ? () => Edit.OnButtonRemovePressed(slot) : button == "More" ? () => Edit.OnButtonMorePressed(slot) : () => Edit.OnButtonLessPressed(slot);
				break;
			case "ClosePicker":
				screen = Menu.cgEdit;
				target = Edit.myColorPicker.gameObject;
				action = Edit.CloseColorPicker;
				break;
			case "PreviewDash" when arg == "on" || arg == "off":
				screen = Menu.cgEdit;
				action = () => Edit.ToggleDash(arg == "on");
				break;
			case "Antenna" when number:
				screen = Menu.cgEdit;
				action = () => Edit.OnButtonPressedAntenna(n);
				break;
			case "Original": case "Smart":
				screen = Menu.cgControl;
				action = () => Control.OnButtonPressed(button);
				break;
			case "Switch":
				// In the controls screen the preview switch is used; in every other state the game
				// switch is used, and it acts only while the game canvas is interactable.
				SwitchButton switchButton = MenuManagerScript.CurrentState == STATE.CONTROLS ? PreviewSwitch : GameSwitch;
				screen = MenuManagerScript.CurrentState == STATE.CONTROLS ? Menu.cgControl : Menu.cgGame;
				target = switchButton.gameObject;
				action = switchButton.OnButtonPressed;
				break;
			case "Share":
				screen = Menu.cgGame;
				action = Share.ShareImage;
				break;
			default:
				return "unknown button: " + (button + " " + arg).Trim();
		}
		// && binds tighter than ||: the button fails when its screen is not interactable, or when
		// a target is set and is not active in the hierarchy.
		if (!screen.interactable || target != null && !target.activeInHierarchy) return button + " is not on the screen";
		Run(action);
		return "";
	}

	string Type(string field, string text)
	{
		if (!Fields.TryGetValue(field, out InputField input)) return "unknown field: " + field;
		// Uses the nearest CanvasGroup above the field to decide whether it is on the screen.
		if (!input.gameObject.activeInHierarchy || !input.GetComponentInParent<CanvasGroup>().interactable) return field + " is not on the screen";
		input.text = text;
		// Invokes onEndEdit with the new text, as ending an edit on the device does.
		Run(() => input.onEndEdit.Invoke(text));
		return "";
	}

	/// <summary>The active joystick of the screen that is shown: the original pad or the smart area.</summary>
	(CanvasJoystick pad, SmartJoystick smart, SwitchButton switchButton) ActiveJoystick()
	{
		bool controls = MenuManagerScript.CurrentState == STATE.CONTROLS;
		// Only the game and controls screens have a joystick; in any other state all three parts
		// are null.
		if (!controls && MenuManagerScript.CurrentState != STATE.GAME) return (null, null, null);
		CanvasJoystick pad = controls ? PreviewJoystick : GameJoystick;
		SmartJoystick smart = controls ? Manager.MySmartJoystickPreview : Manager.MySmartJoystick;
		SwitchButton switchButton = controls ? PreviewSwitch : GameSwitch;
		// The original pad wins when it is active; otherwise the smart area is used if active, and
		// if neither is active the switch is null too.
		if (pad.gameObject.activeInHierarchy) return (pad, null, switchButton);
		return smart.gameObject.activeInHierarchy ? (null, smart, switchButton) : (null, null, null);
	}

	string Touch(string phase, float x, float y, int id)
	{
		// The phase is checked before the joystick, so a bad phase gets its own reply on every
		// screen.
		if (phase != "down" && phase != "drag" && phase != "up") return "unknown command: touch " + phase;
		var (pad, smart, _) = ActiveJoystick();
		if (pad == null && smart == null) return "no joystick on this screen";
		Vector2 position = new Vector2(x, y);
		PointerEventData data = new PointerEventData { pointerId = id, position = position };
		// The delta is set only when this id has an earlier position: down at (100, 100), then
		// drag to (130, 90), gives a delta of (30, -10); a first down has a zero delta.
		if (fingers.TryGetValue(id, out Vector2 last)) data.delta = position - last;
		// Up removes the id, so the next down with that id starts with a zero delta again.
		if (phase == "up") fingers.Remove(id);
		else fingers[id] = position;
		// The host's pointer is moved to the touch position before the handler runs.
		Host.SetPointer(position);
		if (phase == "down") Run(() => { if (pad != null) pad.PointerDown(data); else smart.OnPointerDown(data); });
		else if (phase == "drag") Run(() => { if (pad != null) pad.Drag(data); else smart.OnDrag(data); });
		else Run(() => { if (pad != null) pad.PointerUp(data); else smart.OnPointerUp(data); });
		return "";
	}

	/// <summary>
	/// Reads BallsManager's private instance field named "map", an array of lists of BallState, and
	/// adds up the list counts; renaming that field makes GetField return null here.
	/// </summary>
	public int Pellets => ((List<BallState>[])typeof(BallsManager).GetField("map", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Balls)).Sum(cell => cell.Count);

	static string Hex(Color c)
	{
		// Each channel becomes a byte written as two upper-case hex digits and alpha is left out,
		// so red (1, 0, 0) gives "FF0000".
		Color32 c32 = c;
		return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
	}

	public static string Face(SnakeController s)
	{
		List<string> face = new List<string>();
		// Parts are tested with activeSelf, so a part counts even if its parent is inactive.
		if (s.snakeEyes.gameObject.activeSelf) face.Add("eyes");
		if (s.snakeEye.gameObject.activeSelf) face.Add("one eye");
		if (s.snakeMask.sprite != null) face.Add("emoji skin");
		if (s.snakeMemeIcons.Any(icon => icon.gameObject.activeSelf)) face.Add("meme icon");
		if (s.snakeEyeAnime.gameObject.activeSelf) face.Add("anime eyes");
		// Several parts are joined with " and ", for example "eyes and meme icon".
		return face.Count > 0 ? string.Join(" and ", face) : "none";
	}

	public string Show()
	{
		StringBuilder o = new StringBuilder();
		o.AppendLine("state " + MenuManagerScript.CurrentState);
		string[] names = { "menu", "game", "edit", "controls" };
		CanvasGroup[] groups = { Menu.cgMenu, Menu.cgGame, Menu.cgEdit, Menu.cgControl };
		// The names and groups arrays pair by index, so both must keep the same order.
		o.AppendLine("canvases: " + string.Join(", ", names.Where((name, i) => groups[i].alpha > 0)));
		foreach (GameObject g in Host.Objects)
		{
			Text t = g.GetComponent<Text>();
			// Only texts that are active, non-empty and under a canvas group with alpha above zero
			// are listed; newlines are shown as " | ".
			if (t != null && g.activeInHierarchy && t.GetComponentInParent<CanvasGroup>().alpha > 0 && t.text.Length > 0)
				o.AppendLine("text " + g.name + ": " + t.text.Replace("\n", " | "));
		}
		bool preview = MenuManagerScript.CurrentState == STATE.EDIT || MenuManagerScript.CurrentState == STATE.CONTROLS;
		// The edit and controls screens show the preview snake; every other state shows the
		// player, which may be null.
		SnakeController s = preview ? Manager.PreviewSnake : Manager.Player;
		if (s != null)
			o.AppendLine($"snake {s.SnakeName} at {s.position} heading {s.ForwardAngle:F1} points {s.SnakePoint} length {s.SnakeLength:F2} " +
				$"scale {s.SnakeScale:F2} dash {(s.IsDash ? "on" : "off")} kills {s.KillCount} " +
				$"colours {(s.colourPattern.Count > 0 ? string.Join(" ", s.colourPattern.Select(Hex)) : s.colorHex)} face {Face(s)} antenna {s.AntennaID}");
		o.AppendLine($"snakes {Manager.AllPlayers.Count}, pellets {Pellets}");
		var (pad, smart, switchButton) = ActiveJoystick();
		if (pad != null || smart != null)
			o.AppendLine((pad != null ? $"joystick original, pad at ({PadX}, {PadY})" : "joystick smart, anywhere on the screen") +
				$", move area at {((RectTransform)switchButton.MoveArea.transform).anchoredPosition}, dash area at {((RectTransform)switchButton.DashArea.transform).anchoredPosition}");
		// TrimEnd drops the newline left by the last AppendLine.
		return o.ToString().TrimEnd();
	}
}
