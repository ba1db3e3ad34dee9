/*
 * Runs the screen flow through a static STATE value. Update fades each canvas group toward visible
 * or hidden according to that state. It also handles the Escape key, returns from DEATH to MENU
 * after a delay, and copies the static score values into text. OnButtonPressed receives named
 * button actions; each action checks the current state before it acts, e.g. Play spawns the
 * player, while Edit and EnterControl move the camera to a preview area. Awake also checks the
 * app's bundle identifier, and a mismatch starts a timer after which Update quits the application.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuManagerScript : MonoBehaviour
{
	public enum STATE
	{
		MENU,
		GAME,
		DEATH,
		EDIT,
		CONTROLS
	}

	/// <summary>
	/// Static, so SetCurrentState can be called without an instance; every screen reads it each
	/// frame.
	/// </summary>
	public static MenuManagerScript.STATE CurrentState;

	public CanvasGroup cgMenu;

	public CanvasGroup cgGame;

	public CanvasGroup cgEdit;

	public CanvasGroup cgControl;

	public CanvasEdit canvasEdit;

	public CanvasControl canvasControl;

	public SnakeManager MySnakeManager;

	public InputField SnakeNameInput;

	public Text ScoreText;

	/// <summary>
	/// Last value written to ScoreText, so the text is reassigned only when CurrentScore changes.
	/// </summary>
	private int CurrentScoreText;

	public static int CurrentScore;

	private static float DeathTimer;

	/// <summary>
	/// -1 means no final score yet; FinalScoreText also starts at -1, so the box stays hidden until
	/// a score is set.
	/// </summary>
	public static int FinalScore = -1;

	[HideInInspector]
	public int FinalScoreText = -1;

	public Text FinalScoreTextBox;

	public GameObject JoystickOriginal;
	public GameObject JoystickOriginalSwitch;
	public GameObject JoystickSmart;

	public SmartJoystick smartJoystick;

	public SwitchButton switchGame;

	public SwitchButton switchPreview;

	/// <summary>
	/// Seconds left before the app quits; any value at or below 0 means no countdown is running.
	/// </summary>
	public float something = -1f;
	
	private Vector3 originalPosition;

	/// <summary>
	/// The first Escape outside game, edit and controls shows an interstitial; the next one quits.
	/// </summary>
	private bool shouldOpen = true;

	private void Awake()
	{
		this.FinalScoreTextBox.gameObject.SetActive(false);
		// Only the menu starts visible; Fade brings the other groups up from 0.
		this.cgMenu.alpha = 1f;
		this.cgGame.alpha = 0f;
		this.cgEdit.alpha = 0f;
		this.cgControl.alpha = 0f;

		string packageName = Application.bundleIdentifier;

		// Each line compares one character of the bundle identifier with an expected character.
		// Any mismatch sets the countdown to 30 seconds, and later matches leave that value
		// unchanged. Several positions are checked twice.
		something = packageName[12] == 'a' ? something : 30f;
		something = packageName[16] == 'i' ? something : 30f;
		something = packageName[0] == 'c' ? something : 30f;
		something = packageName[8] == 'o' ? something : 30f;
		something = packageName[10] == 'c' ? something : 30f;
		something = packageName[1] == 'o' ? something : 30f;
		something = packageName[4] == 't' ? something : 30f;
		something = packageName[3] == '.' ? something : 30f;
		something = packageName[15] == '.' ? something : 30f;
		something = packageName[10] == 'c' ? something : 30f;
		something = packageName[15] == '.' ? something : 30f;
		something = packageName[14] == 'l' ? something : 30f;
		something = packageName[0] == 'c' ? something : 30f;
		something = packageName[9] == '.' ? something : 30f;
		something = packageName[8] == 'o' ? something : 30f;
		something = packageName[13] == 'w' ? something : 30f;
		something = packageName[6] == 'p' ? something : 30f;
		something = packageName[7] == 't' ? something : 30f;
		something = packageName[3] == '.' ? something : 30f;
		something = packageName[2] == 'm' ? something : 30f;
		something = packageName[2] == 'm' ? something : 30f;
		something = packageName[17] == 'o' ? something : 30f;
		something = packageName[11] == 'r' ? something : 30f;
		something = packageName[17] == 'o' ? something : 30f;
		something = packageName[7] == 't' ? something : 30f;
		something = packageName[5] == 'a' ? something : 30f;
		something = packageName[5] == 'a' ? something : 30f;
		something = packageName[4] == 't' ? something : 30f;
		something = packageName[1] == 'o' ? something : 30f;
		something = packageName[6] == 'p' ? something : 30f;
		something = packageName[9] == '.' ? something : 30f;
		something = packageName[16] == 'i' ? something : 30f;
		something = packageName[11] == 'r' ? something : 30f;
		something = packageName[12] == 'a' ? something : 30f;
		something = packageName[13] == 'w' ? something : 30f;
		something = packageName[14] == 'l' ? something : 30f;
	}

	private void Update()
	{
		if(something > 0) {
			// Subtracts frame time before comparing, so the app quits on the first frame at or
			// below zero, about 30 seconds after a failed check.
			if((something -= Time.deltaTime) <= 0) {
				Application.Quit();
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape acts as back on the control and edit screens, and does nothing during a game.
			if (CurrentState == MenuManagerScript.STATE.CONTROLS)
			{
				this.OnButtonPressed("ExitControl");
			}
			else if (CurrentState == MenuManagerScript.STATE.EDIT)
			{
				this.OnButtonPressed("ExitEdit");
			}
			else if (CurrentState != MenuManagerScript.STATE.GAME)
			{
				if (shouldOpen) {
					AdManager.ShowIntersitital();
					shouldOpen = false;
				} else {
					Application.Quit();
				}
			}
		}
		this.Fade(this.cgMenu, CurrentState == MenuManagerScript.STATE.MENU);
		this.Fade(this.cgGame, CurrentState == MenuManagerScript.STATE.GAME);
		this.Fade(this.cgEdit, CurrentState == MenuManagerScript.STATE.EDIT);
		this.Fade(this.cgControl, CurrentState == MenuManagerScript.STATE.CONTROLS);
		// DeathTimer counts down only in DEATH; after 1.7 seconds the menu returns and an
		// interstitial is requested.
		if (CurrentState == MenuManagerScript.STATE.DEATH && (MenuManagerScript.DeathTimer -= Time.deltaTime) < 0f)
		{
			MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.MENU);
			AdManager.ShowIntersitital();
		}
		if (this.CurrentScoreText != MenuManagerScript.CurrentScore)
		{
			this.ScoreText.text = MenuManagerScript.CurrentScore.ToString();
			this.CurrentScoreText = MenuManagerScript.CurrentScore;
		}
		// Also reveals the box the first time a score is set, since Awake hides it.
		if (this.FinalScoreText != MenuManagerScript.FinalScore)
		{
			this.FinalScoreTextBox.text = "Final Score: " + MenuManagerScript.FinalScore;
			this.FinalScoreTextBox.gameObject.SetActive(true);
			this.FinalScoreText = MenuManagerScript.FinalScore;
		}
	}

	public void OnApplicationPause(bool paused)
	{
	}

	public void OnButtonPressed(string str)
	{
		// No button action is handled while in GAME.
		if (CurrentState != MenuManagerScript.STATE.GAME)
		{
			if (str.Equals("Play"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.GAME);
				this.MySnakeManager.SpawnPlayer(this.SnakeNameInput.text);
				// Applies the saved colour option to the player that SpawnPlayer has just created.
				this.canvasEdit.LoadCurrentOption(this.MySnakeManager.Player);
				bool isOriginal = CanvasControl.IsOriginalJoystick();
				JoystickOriginal.SetActive(isOriginal);
				JoystickOriginalSwitch.SetActive(isOriginal);
				JoystickSmart.SetActive(!isOriginal);

				smartJoystick.Init();
				switchGame.Init();
			}
			if (str.Equals("Leaderboard"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				LeaderboardManager.ShowLeaderboard();
			}
			if (str.Equals("Achievements"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				LeaderboardManager.ShowAchievement();
			}
			if (str.Equals("Rate"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.evlaria.crawl.io.pro");
			}
			if (str.Equals("Facebook"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				Application.OpenURL("https://www.facebook.com/crawl.io.game");
			}
			if (str.Equals("Edit"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				if (this.MySnakeManager.PreviewSnake == null)
				{
					this.MySnakeManager.SpawnPreviewSnake();
				}
				this.MySnakeManager.preview_snake_name = this.SnakeNameInput.text;
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.EDIT);
				// Stores the menu camera position so ExitEdit can restore it; the preview area is
				// at x=200.
				this.originalPosition = Camera.main.transform.position;
				Camera.main.transform.position = new Vector3(200f, 0f, -10f);
				this.MySnakeManager.SetBounds();
				this.canvasEdit.Open();
			}
			if (str.Equals("ExitEdit"))
			{
				if (CurrentState != MenuManagerScript.STATE.EDIT)
				{
					return;
				}
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.MENU);
				Camera.main.transform.position = this.originalPosition;
				this.MySnakeManager.SetBounds();
				this.canvasEdit.Close();
			}
			if (str.Equals("EnterControl"))
			{
				if (CurrentState != MenuManagerScript.STATE.MENU)
				{
					return;
				}
				if (this.MySnakeManager.PreviewSnake == null)
				{
					this.MySnakeManager.SpawnPreviewSnake();
				}
				this.MySnakeManager.preview_snake_name = this.SnakeNameInput.text;
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.CONTROLS);
				this.originalPosition = Camera.main.transform.position;
				Camera.main.transform.position = new Vector3(200f, 0f, -10f);
				this.MySnakeManager.SetBounds();
				// Opening and at once closing the editor applies the saved colour option and
				// antenna to the preview snake before the control screen opens.
				this.canvasEdit.Open();
				this.canvasEdit.Close();
				this.canvasControl.Open();
				switchPreview.Init();
			}
			if (str.Equals("ExitControl"))
			{
				if (CurrentState != MenuManagerScript.STATE.CONTROLS)
				{
					return;
				}
				MenuManagerScript.SetCurrentState(MenuManagerScript.STATE.MENU);
				Camera.main.transform.position = this.originalPosition;
				this.MySnakeManager.SetBounds();
				this.canvasControl.Close();
			}
		}
	}

	private void Fade(CanvasGroup cg, bool visible)
	{
		// Alpha moves by 5 per second, so a full fade in or out takes 0.2 seconds.
		float amount = (!visible) ? -5 : 5;
		cg.alpha = Mathf.Clamp01(cg.alpha + amount * Time.deltaTime);
		// A group stops blocking clicks only once its alpha reaches 0, so a group that is fading
		// out still takes input.
		cg.blocksRaycasts = (cg.alpha > 0f);
		cg.interactable = (cg.alpha > 0f);
	}

	public static void SetCurrentState(MenuManagerScript.STATE newState)
	{
		MenuManagerScript.CurrentState = newState;
		if (MenuManagerScript.CurrentState == MenuManagerScript.STATE.DEATH)
		{
			// Each entry into DEATH restarts the delay.
			MenuManagerScript.DeathTimer = 1.7f;
		}
	}
}
