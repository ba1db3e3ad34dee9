/*
 * Builds in code the object tree that the game's scene holds: a camera, one object carrying the
 * ball, piece pool, antenna and snake managers, the ad and leaderboard helpers, inactive
 * templates, and the menu, game, edit and controls canvases with their buttons, fields and
 * joysticks. Load first resets the game's writable static fields to the values recorded on its
 * first call, then loads the host scene with the seed, sets the screen, builds, and runs one
 * frame. Make creates every parentless object inactive and records it in roots. Build sets all the
 * cross-references first and activates the roots except the templates only at its end, so no root
 * is active while its fields are still being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using uCP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: creates in code the objects that the game's scene holds, sets their inspector fields,
/// then activates them, as loading the scene does.
/// </summary>
public partial class Scene
{
	/// <summary>
	/// Screen position of both joysticks' pad and knob; Show reports these constants as the pad's
	/// position.
	/// </summary>
	public const float PadX = 160, PadY = 160;

	public SnakeManager Manager;
	public MenuManagerScript Menu;
	public CanvasEdit Edit;
	public CanvasControl Control;
	public BallsManager Balls;
	public SimpleModManager Mods;
	public ButtonQuality Quality;
	public ShareImageButton Share;
	public LeaderboardHUD Board;
	public CanvasJoystick GameJoystick, PreviewJoystick;
	public SwitchButton GameSwitch, PreviewSwitch;
	public Material SharedMaterial;
	/// <summary>
	/// Keys the Type command accepts: "Name" for the menu's name input and "R", "G", "B", "H", "S",
	/// "V", "A" for the picker's axes.
	/// </summary>
	public Dictionary<string, InputField> Fields = new Dictionary<string, InputField>();

	/// <summary>
	/// roots holds every object made without a parent; templates is the part of it that Build
	/// leaves inactive.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>(), templates = new List<GameObject>();
	/// <summary>
	/// Static, so the first Load's snapshot is shared by every later Load in the process.
	/// </summary>
	static Dictionary<FieldInfo, object> launchStatics;

	/// <summary>A fresh launch: the game's static fields as a new process has them, then the scene and its first frame.</summary>
	public static Scene Load(int seed)
	{
		// Every static field that is neither const nor readonly, declared on each type in the
		// game's assembly; types with open generic parameters are skipped because their static
		// fields cannot be read without type arguments.
		IEnumerable<FieldInfo> statics = typeof(SnakeManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		// Only the first call records the values; each call then writes the recorded values back,
		// so a later Load starts from the same static state as the first.
		if (launchStatics == null) launchStatics = statics.ToDictionary(f => f, f => f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> s in launchStatics) s.Key.SetValue(null, s.Value);
		Host.LoadScene(seed);
		Host.SetScreen(1280, 720);
		Scene scene = new Scene();
		scene.Build();
		// One frame runs before any command, as when the scene first loads.
		Host.Frame();
		return scene;
	}

	GameObject Make(string name, GameObject parent = null, bool ui = false)
	{
		// UI objects get a RectTransform when they are created, as the canvas layout needs.
		GameObject o = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null)
			o.transform.SetParent(parent.transform);
		else
		{
			// A parentless object stays inactive until Build activates it; a child follows its
			// root's activity.
			o.SetActive(false);
			roots.Add(o);
		}
		return o;
	}

	T Add<T>(string name, GameObject parent = null, bool ui = false) where T : Component => Make(name, parent, ui).AddComponent<T>();

	/// <summary>
	/// A sprite that carries only a name.
	/// </summary>
	static Sprite Placeholder(string name) => new Sprite { name = name };

	T Template<T>(string name) where T : Component
	{
		T t = Add<T>(name);
		// Recording the object keeps it inactive when Build activates the other roots.
		templates.Add(t.gameObject);
		return t;
	}

	Text Label(string name, GameObject parent, string text = "")
	{
		Text t = Add<Text>(name, parent, true);
		t.text = text;
		return t;
	}

	void Build()
	{
		Camera camera = Add<Camera>("Main Camera");
		camera.orthographicSize = 6;
		camera.transform.position = new Vector3(50, 50, -10);

		SharedMaterial = new Material { name = "Sprites", shader = new Shader { name = "HD" } };
		// The ball, piece pool, antenna and snake managers share this one object.
		GameObject managers = Make("SnakeManager");
		Balls = managers.AddComponent<BallsManager>();
		SnakePiecePool pool = managers.AddComponent<SnakePiecePool>();
		AntennaManager antennas = managers.AddComponent<AntennaManager>();
		Manager = managers.AddComponent<SnakeManager>();
		LeaderboardManager leaderboard = Add<LeaderboardManager>("LeaderboardManager");
		Add<AdManager>("AdManager");
		Add<AdmobAdListener>("AdmobAdListener");
		Add<PushNotificationHelper>("PushNotificationHelper");
		Add<Background>("Background").material = SharedMaterial;

		// Templates, inactive as the code expects.
		Balls.BallPrefab = Template<SpriteRenderer>("Ball");
		SnakePiece piece = Template<SnakePiece>("Piece");
		// The piece template carries a renderer and a child shadow object with its own renderer.
		piece.spriteRenderer = piece.gameObject.AddComponent<SpriteRenderer>();
		piece.gameObjectShadow = Make("Shadow", piece.gameObject);
		piece.spriteRendererShadow = piece.gameObjectShadow.AddComponent<SpriteRenderer>();
		pool.Prefab = piece;
		antennas.AntennaPiecePrefab = Template<SpriteRenderer>("AntennaPiece");
		antennas.AntennaTipPreafab = Template<SpriteRenderer>("AntennaTip");
		antennas.AntennaTipGlowPreafab = Template<SpriteRenderer>("AntennaTipGlow");
		antennas.AllAntenna = new[] { Placeholder("Antenna0"), Placeholder("Antenna1"), Placeholder("Antenna2") };
		Manager.SnakeControllerPrefab = SnakeTemplate(pool);

		GameObject canvases = Make("Canvas", null, true);
		BuildMenu(canvases, leaderboard);
		BuildGame(canvases);
		BuildEdit(canvases, antennas);
		BuildControl(canvases);
		// These links are set after all four canvases exist, because each canvas is created by a
		// different Build method.
		Menu.canvasEdit = Manager.canvasEdit = Edit;
		Menu.canvasControl = Control;
		Menu.MySnakeManager = Mods.MySnakeManager = Manager;
		Manager.MySimpleModManager = Mods;
		Manager.MyAntennaManager = antennas;
		Manager.MyBallManager = Balls;
		Manager.MyLeaderBoardHUD = Board;

		GameObject logo = Make("Logo");
		logo.AddComponent<SpriteRenderer>();
		logo.AddComponent<XScaleModifayer>();

		// Activation comes last, after every field and link above is set.
		foreach (GameObject root in roots.Except(templates))
			root.SetActive(true);
	}

	SnakeController SnakeTemplate(SnakePiecePool pool)
	{
		// The snake template holds a Head object with the face, eyes, anime eyes, mask and a Meme
		// object whose children are the meme icons; Face in Commands reads these parts.
		SnakeController snake = Template<SnakeController>("Snake");
		GameObject o = snake.gameObject;
		snake.snakeManager = Manager;
		snake.snakePiecePool = pool;
		snake.NamePlate = Make("NamePlate", o).AddComponent<TextMesh>();
		snake.snakeFace = Make("Head", o).AddComponent<SnakeFace>();
		snake.snakeFace.HeadTransform = snake.snakeFace.transform;
		GameObject head = snake.snakeFace.gameObject;
		snake.snakeEyes = Make("Eyes", head).transform;
		snake.snakeEye = Make("Eye", head).transform;
		snake.snakeEyeAnime = Make("EyesAnime", head).transform;
		snake.snakeMask = Make("Mask", head).AddComponent<SpriteRenderer>();
		snake.snakeMeme = Make("Meme", head).transform;
		// Two meme icons, each with a named placeholder sprite.
		snake.snakeMemeIcons = new SpriteRenderer[2];
		for (int i = 0; i < 2; i++)
		{
			snake.snakeMemeIcons[i] = Make("Meme" + i, snake.snakeMeme.gameObject).AddComponent<SpriteRenderer>();
			snake.snakeMemeIcons[i].sprite = Placeholder("Meme" + i);
		}
		return snake;
	}

	void BuildMenu(GameObject canvases, LeaderboardManager leaderboard)
	{
		GameObject menu = Make("MenuCanvas", canvases, true);
		Menu = menu.AddComponent<MenuManagerScript>();
		Menu.cgMenu = menu.AddComponent<CanvasGroup>();
		// The name input is registered as the "Name" field for the Type command.
		Fields["Name"] = Menu.SnakeNameInput = Add<InputField>("NameInput", menu, true);
		Label("Title", menu, "Title").gameObject.AddComponent<UIScale>();
		Menu.FinalScoreTextBox = Label("FinalScore", menu);
		leaderboard.LeaderboardButton = Make("LeaderboardButton", menu, true);
		leaderboard.AchievementButton = Make("AchievementButton", menu, true);

		Quality = Add<ButtonQuality>("QualityButton", menu, true);
		Quality.text = Label("QualityLabel", Quality.gameObject);
		Quality.material = SharedMaterial;
		Quality.hdShader = SharedMaterial.shader;
		// The shared material's shader serves as the HD shader; SD is a separate named shader.
		Quality.sdShader = new Shader { name = "SD" };

		Mods = Add<SimpleModManager>("ModPanel", menu, true);
		Mods.MaskTransform = (RectTransform)Make("ModMask", Mods.gameObject, true).transform;
		Mods.MaskTransform.sizeDelta = new Vector2(300, 1070);
		// Five mod nodes with Index 0 to 4, which is the range the "Mod" command accepts.
		Mods.ModNodes = new SimpleModNode[5];
		for (int i = 0; i < 5; i++)
		{
			Mods.ModNodes[i] = Add<SimpleModNode>("Mod" + i, Mods.MaskTransform.gameObject, true);
			Mods.ModNodes[i].Index = i;
			Mods.ModNodes[i].Arrow = Make("Arrow", Mods.ModNodes[i].gameObject, true);
		}
	}

	void BuildGame(GameObject canvases)
	{
		GameObject game = Make("GameCanvas", canvases, true);
		Menu.cgGame = game.AddComponent<CanvasGroup>();
		Menu.ScoreText = Label("Score", game);
		Board = Add<LeaderboardHUD>("Leaderboard", game, true);
		Board.text1 = Label("Rank", Board.gameObject);
		Board.text2 = Label("Names", Board.gameObject);
		Board.text3 = Label("Scores", Board.gameObject);

		// GGControls holds the game's pad, switch and smart joystick; the share button is also
		// given this object.
		GameObject controls = Make("GGControls", game, true);
		GameJoystick = Joystick(controls);
		Menu.JoystickOriginal = GameJoystick.gameObject;
		GameSwitch = Switch(controls);
		Menu.JoystickOriginalSwitch = GameSwitch.gameObject;
		Menu.switchGame = GameSwitch;
		Manager.MySmartJoystick = Menu.smartJoystick = Smart(controls);
		Menu.JoystickSmart = Manager.MySmartJoystick.gameObject;

		Share = Add<ShareImageButton>("ShareButton", game, true);
		Share.GGControls = controls;
		Share.GGCrawlIOText = Label("ShareLabel", game, "Title").gameObject;
		// The share label starts hidden.
		Share.GGCrawlIOText.SetActive(false);
		Share.SwitchButton = GameSwitch.gameObject;
		Share.MyOffset = Share.gameObject.AddComponent<UIPosOffset>();
		Share.MyOffset.yOffset = -58;
		Share.SmartObjectArrow = Manager.MySmartJoystick.SpriteObject.gameObject;
		Share.MySmartJoyStick = Manager.MySmartJoystick;
		Share.diffusion = Share.gameObject.AddComponent<Diffusion>();
	}

	void BuildEdit(GameObject canvases, AntennaManager antennas)
	{
		GameObject edit = Make("EditCanvas", canvases, true);
		Menu.cgEdit = edit.AddComponent<CanvasGroup>();
		Edit = edit.AddComponent<CanvasEdit>();
		Edit.MySnakeManager = Manager;
		Edit.MyAntennaManager = antennas;
		Edit.OptionSelectColor = Color.white;
		Edit.OptionNonSelectColor = new Color(0.5f, 0.5f, 0.5f);
		// One colour pattern for each of the five option buttons; the first is empty.
		Color[][] patterns =
		{
			new Color[0],
			new[] { new Color(1, 0.3f, 0.3f), new Color(1, 0.3f, 0.3f), Color.white },
			new[] { new Color(0.2f, 0.6f, 1), new Color(0.2f, 0.6f, 1), new Color(0.2f, 0.6f, 1) },
			new[] { new Color(1, 0.85f, 0.2f), new Color(0.2f, 0.2f, 0.2f), new Color(0.3f, 1, 0.4f), new Color(0.3f, 1, 0.4f) },
			new[] { new Color(0.7f, 0.3f, 1), new Color(0.7f, 0.3f, 1), new Color(1, 0.5f, 0.8f), new Color(1, 0.5f, 0.8f) },
		};
		Edit.optionButtons = new ButtonColorOption[5];
		for (int i = 0; i < 5; i++)
		{
			ButtonColorOption option = Edit.optionButtons[i] = Add<ButtonColorOption>("Option" + i, edit, true);
			option.buttonImage = option.gameObject.AddComponent<Image>();
			// Each distinct colour becomes one entry whose amount is how often it occurs: the
			// second pattern gives an entry of amount 2 and a white entry of amount 1.
			foreach (Color c in patterns[i].Distinct())
				option.defaultPattern.Add(new ButtonColorOption.ColorInfo { color = c, amount = patterns[i].Count(p => p == c) });
		}
		Edit.RandomButtonColor = Add<Image>("RandomColor", edit, true);
		Edit.RandomButtonColor.color = new Color(1, 0, 0);
		Edit.AntennaPreview = Add<Image>("AntennaPreview", edit, true);
		Edit.AntennaPreviewTip = Add<Image>("AntennaPreviewTip", edit, true);

		GameObject colors = Make("Colors", edit, true);
		// The colour button is kept as the edit canvas's prefab and also stays active under
		// Colors.
		ColorButton button = Edit.colorButtonPrefab = Add<ColorButton>("ColorButton", colors, true);
		button.ButtonImage = button.gameObject.AddComponent<Image>();
		button.NumberText = Label("Number", button.gameObject);
		button.ButtonAdd = Make("Add", button.gameObject, true);
		button.ButtonRemove = Make("Remove", button.gameObject, true);
		button.MoreButton = Make("More", button.gameObject, true);
		button.LessButton = Make("Less", button.gameObject, true);

		MyColorPicker picker = Edit.myColorPicker = Add<MyColorPicker>("Picker", edit, true);
		picker.canvasEdit = Edit;
		picker.colorPicker = Add<ColorPicker>("ColorPicker", picker.gameObject, true);
		// The order must match ColorAxis, because index i is cast to the axis: R is Red and A is
		// Alpha.
		string[] axes = { "R", "G", "B", "H", "S", "V", "A" };
		for (int i = 0; i < axes.Length; i++)
		{
			Fields[axes[i]] = Add<InputField>(axes[i], picker.colorPicker.gameObject, true);
			Fields[axes[i]].gameObject.AddComponent<ColorInputField>().Property = (ColorAxis)i;
		}
		Add<AlphaRect>("AlphaRect", picker.colorPicker.gameObject, true).Property = ColorAxis.Alpha;
	}

	void BuildControl(GameObject canvases)
	{
		GameObject control = Make("ControlCanvas", canvases, true);
		Menu.cgControl = control.AddComponent<CanvasGroup>();
		Control = control.AddComponent<CanvasControl>();
		Control.PreviewWalls = Make("PreviewWalls", control);
		// The preview walls start inactive inside the controls canvas.
		Control.PreviewWalls.SetActive(false);
		PreviewJoystick = Joystick(control);
		Control.JoystickOriginal = PreviewJoystick.gameObject;
		PreviewSwitch = Switch(control);
		Control.JoystickSwitch = PreviewSwitch.gameObject;
		Menu.switchPreview = PreviewSwitch;
		Manager.MySmartJoystickPreview = Control.smartJoystick = Smart(control);
		Control.JoystickSmart = Control.smartJoystick.gameObject;
		Control.JoystickOriginalImage = Add<Image>("OriginalImage", control, true);
		Control.JoystickSmartImage = Add<Image>("SmartImage", control, true);
		Control.ExitButton = Make("ExitButton", control, true);
	}

	CanvasJoystick Joystick(GameObject parent)
	{
		CanvasJoystick joystick = Add<CanvasJoystick>("JoystickOriginal", parent, true);
		joystick.buttonBack = (RectTransform)Make("Pad", joystick.gameObject, true).transform;
		joystick.buttonKnob = (RectTransform)Make("Knob", joystick.gameObject, true).transform;
		// Pad and knob are both centred at (PadX, PadY); the pad is 200 by 200 and the knob 80 by
		// 80.
		joystick.buttonBack.position = joystick.buttonKnob.position = new Vector3(PadX, PadY);
		joystick.buttonBack.sizeDelta = new Vector2(200, 200);
		joystick.buttonKnob.sizeDelta = new Vector2(80, 80);
		return joystick;
	}

	SwitchButton Switch(GameObject parent)
	{
		SwitchButton button = Add<SwitchButton>("SwitchButton", parent, true);
		button.SwitchIcon = (RectTransform)Make("SwitchIcon", button.gameObject, true).transform;
		// The move and dash areas are siblings of the switch under the same parent, not its
		// children; Show reports their anchored positions.
		button.MoveArea = Add<UIPosOffset>("MoveArea", parent, true);
		button.DashArea = Add<UIPosOffset>("DashArea", parent, true);
		return button;
	}

	SmartJoystick Smart(GameObject parent)
	{
		SmartJoystick smart = Add<SmartJoystick>("JoystickSmart", parent, true);
		smart.gameObject.AddComponent<EmptyGraphic>();
		// The smart joystick starts inactive, so ActiveJoystick reports the original pad until the
		// smart joystick is shown.
		smart.gameObject.SetActive(false);
		smart.MySnakeManager = Manager;
		// The arrow is made without a parent, so it is a root that Build activates at its end,
		// outside the canvas.
		smart.SpriteObject = Add<SpriteRenderer>("SmartArrow");
		return smart;
	}
}
