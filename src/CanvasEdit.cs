/*
 * Drives the snake customisation screen. Option buttons each hold a list of colour entries (a
 * colour plus a repeat count), edited through up to five colour buttons and a colour picker; an
 * antenna index is persisted in PlayerPrefs. Open selects the saved option and refreshes the
 * antenna. Each edit changes the colours list, then SaveInfo writes it back to the current option
 * button and UpdatePattern rebuilds the preview snake's pattern from it. Option 0 means random:
 * Update then cycles the random button's hue and paints the preview in that single colour.
 * LoadCurrentOption and LoadRandomOption apply the same data to a snake outside the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class CanvasEdit : MonoBehaviour
{
	public void ToggleDash(bool flag)
	{
		if (flag)
		{
			MySnakeManager.PreviewSnake.TryDash();
		}
		else
		{
			MySnakeManager.PreviewSnake.IsDash = false;
		}
	}

	public int GetSaveAntennaID()
	{
		// Defaults to 1 when nothing is saved; the clamp keeps a stale stored index inside the
		// current sprite array, e.g. 7 with four sprites becomes 3.
		return Mathf.Clamp(PlayerPrefs.GetInt("_AntennaID", 1), 0, MyAntennaManager.AllAntenna.Length - 1);
	}

	private void UpdateAntennaRenderer()
	{
		int saveAntennaID = this.GetSaveAntennaID();
		this.AntennaPreview.sprite = this.MyAntennaManager.AllAntenna[saveAntennaID];
		this.AntennaPreviewTip.sprite = this.MyAntennaManager.AllAntenna[saveAntennaID];
		// Index 0 hides both preview images, so the first sprite entry stands for no antenna.
		this.AntennaPreview.gameObject.SetActive(saveAntennaID != 0);
		this.AntennaPreviewTip.gameObject.SetActive(saveAntennaID != 0);
		this.MySnakeManager.PreviewSnake.AntennaID = saveAntennaID;
	}

	public void Awake()
	{
		this.colorButtonPrefab.gameObject.SetActive(false);
		// Builds exactly five colour buttons, the most ShowColorButton and OnButtonAddPressed
		// allow; ids 0..4 match positions in colours.
		for (int i = 0; i < 5; i++)
		{
			ColorButton colorButton = Object.Instantiate<ColorButton>(this.colorButtonPrefab);
			colorButton.transform.SetParent(this.colorButtonPrefab.transform.parent);
			// Stacks the buttons 80 units apart downward from y=160: button 0 sits at 160, button
			// 4 at -160.
			colorButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80f, 160 - 80 * i);
			colorButton.transform.localScale = Vector3.one;
			colorButton.id = i;
			this.ColorButtons.Add(colorButton);
		}
		// Moving the picker after the new buttons in the hierarchy makes it draw on top of them.
		this.myColorPicker.transform.SetAsLastSibling();
	}

	
	public void Update()
	{
		// Only the random option animates; CurrentOption is -1 before the first OptionPressed
		// call, so nothing runs then.
		if (this.CurrentOption == 0)
		{
			HSBColor hsbcolor = HSBColor.FromColor(this.RandomButtonColor.color);
			// At 0.2 hue per second the colour wraps once around the hue circle every 5 seconds.
			hsbcolor.h = (hsbcolor.h + Time.deltaTime * 0.2f) % 1f;
			Color color = hsbcolor.ToColor();
			this.RandomButtonColor.color = color;
			if (this.MySnakeManager.PreviewSnake != null)
			{
				// The pattern lists are emptied every frame before SetColor, so the preview shows
				// the one animated colour.
				this.MySnakeManager.PreviewSnake.colourPattern.Clear();
				this.MySnakeManager.PreviewSnake.colourPatternFade.Clear();
				this.MySnakeManager.PreviewSnake.SetColor(color);
			}
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so option is -1..4. Both -1 and 0 fall through
	/// to a cleared pattern, which makes a plain snake twice as likely as any single preset.
	/// Indices above 4 are never picked.
	/// </summary>
	public void LoadRandomOption(SnakeController controller)
	{
		int option = Random.Range(-1, 5);
		if (option > 0)
		{
			// One hue offset for all colours keeps their spacing; e.g. hues 0.9 and 0.3 with amt
			// 0.2 become 0.1 and 0.5.
			float amt = Random.Range(0f, 1f);
			// Uses the preset's default colours, not the player's saved edits.
			List<ButtonColorOption.ColorInfo> defaultColors = this.optionButtons[option].GetDefaultColors();
			for (int i = 0; i < defaultColors.Count; i++)
			{
				Color color = this.ShiftColor(defaultColors[i].color, amt);
				// Each entry is added amount times, so {red×2, blue×1} yields red, red, blue.
				for (int j = 0; j < defaultColors[i].amount; j++)
				{
					controller.AddColorPattern(color);
				}
			}
			controller.NamePlate.color = this.ShiftColor(defaultColors[0].color, amt);
			controller.colorHex = this.ColorToHex(controller.NamePlate.color);
			return;
		}
		controller.colourPattern.Clear();
		controller.colourPatternFade.Clear();
	}

	private string ColorToHex(Color32 color)
	{
		// Drops alpha and writes six uppercase hex digits, e.g. (255,128,0) gives FF8000;
		// LeaderboardHUD puts this value into rich-text colour tags.
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	private Color ShiftColor(Color og, float amt)
	{
		HSBColor hsbcolor = new HSBColor(og);
		// % 1f wraps the hue back into 0..1.
		hsbcolor.h = (hsbcolor.h + amt) % 1f;
		return hsbcolor.ToColor();
	}

	public void LoadCurrentOption(SnakeController controller)
	{
		int option = PlayerPrefs.GetInt("option_id", 0);
		// Same clamp as in Open, so a stored index beyond the current option count falls back to
		// the last option.
		option = Mathf.Clamp(option, 0, this.optionButtons.Length - 1);
		if (option > 0)
		{
			List<ButtonColorOption.ColorInfo> colors = this.optionButtons[option].GetColors();
			for (int i = 0; i < colors.Count; i++)
			{
				for (int j = 0; j < colors[i].amount; j++)
				{
					controller.AddColorPattern(colors[i].color);
				}
			}
			// Relies on the selected option having at least one colour entry.
			controller.NamePlate.color = colors[0].color;
			controller.colorHex = this.ColorToHex(colors[0].color);
			return;
		}
		controller.colourPattern.Clear();
		controller.colourPatternFade.Clear();
	}

	public void Open()
	{
		// -1 tells OptionPressed there is no current option to save, which keeps SaveInfo from
		// indexing optionButtons with -1.
		this.CurrentOption = -1;
		int option = PlayerPrefs.GetInt("option_id", 0);
		option = Mathf.Clamp(option, 0, this.optionButtons.Length - 1);
		this.OptionPressed(option);
		this.myColorPicker.gameObject.SetActive(false);
		this.UpdateAntennaRenderer();
	}

	public void Close()
	{
		this.SaveInfo();
	}

	public void OptionPressed(int index)
	{
		// Saves the outgoing option's colours before switching, so edits are not lost.
		if (this.CurrentOption > -1)
		{
			this.SaveInfo();
		}
		this.CurrentOption = index;
		// Persisted at once, so a later LoadCurrentOption picks up this choice.
		PlayerPrefs.SetInt("option_id", index);
		for (int i = 0; i < this.optionButtons.Length; i++)
		{
			this.optionButtons[i].buttonImage.color = (i == index) ? this.OptionSelectColor : this.OptionNonSelectColor;
		}
		// The random option hides all colour buttons and shows the animated random button instead;
		// colours keeps its previous contents.
		if (index == 0)
		{
			this.ShowColorButton(0);
		}
		else
		{
			// Later edits act on this list, and SaveInfo passes it back to the same option.
			this.colours = this.optionButtons[index].GetColors();
			this.ShowColorButton(this.colours.Count);
			for (int j = 0; j < this.colours.Count; j++)
			{
				this.ColorButtons[j].SetInfo(this.colours[j]);
			}
			this.UpdatePattern();
		}
	}

	private void ShowColorButton(int amount)
	{
		amount = Mathf.Clamp(amount, 0, 5);
		this.RandomButtonColor.gameObject.SetActive(amount == 0);
		this.ColorButtonVisible = amount;
		for (int i = 0; i < this.ColorButtons.Count; i++)
		{
			ColorButton colorButton = this.ColorButtons[i];
			colorButton.gameObject.SetActive(i < amount);
			// Only the last visible button shows add (when fewer than 5) and remove (when more
			// than 1): amount 3 puts both on button 2, amount 5 shows only remove on button 4,
			// amount 1 only add on button 0.
			colorButton.ButtonAdd.SetActive(i == amount - 1 && amount < 5);
			colorButton.ButtonRemove.SetActive(i == amount - 1 && amount > 1);
		}
	}

	public void CloseColorPicker()
	{
		// The target button's id indexes colours, so the picked colour is copied back before the
		// target is cleared.
		this.colours[this.myColorPicker.TargetImage.id].color = this.myColorPicker.TargetImage.ButtonImage.color;
		this.myColorPicker.TargetImage = null;
		this.myColorPicker.gameObject.SetActive(false);
		this.SaveInfo();	
	}

	public void OnButtonColorPressed(ColorButton button)
	{
		this.myColorPicker.TargetImage = button;
		this.myColorPicker.gameObject.SetActive(true);
		// Seeds the picker with the button's current colour in #RRGGBB form.
		this.myColorPicker.colorPicker.SetColorByColorCode("#" + this.ColorToHex(button.ButtonImage.color));	
	}

	public void OnButtonAddPressed(ColorButton button)
	{
		if (this.ColorButtonVisible < 5)
		{
			this.ColorButtonVisible++;
			this.ShowColorButton(this.ColorButtonVisible);
			// New entries start white with a count of 1.
			ButtonColorOption.ColorInfo colorInfo = new ButtonColorOption.ColorInfo();
			colorInfo.amount = 1;
			// ColorButtonVisible - 1 is the newly shown button, the same index colours.Add gives
			// the new entry while the two counts agree.
			this.ColorButtons[this.ColorButtonVisible - 1].NumberText.text = string.Empty + colorInfo.amount;
			this.ColorButtons[this.ColorButtonVisible - 1].ButtonImage.color = (colorInfo.color = Color.white);
			this.colours.Add(colorInfo);
			this.SaveInfo();
		}
	}

	public void OnButtonMorePressed(ColorButton button)
	{
		// Counts stay within 1..9.
		this.colours[button.id].amount = Mathf.Clamp(this.colours[button.id].amount + 1, 1, 9);
		button.NumberText.text = string.Empty + this.colours[button.id].amount;
		this.SaveInfo();
	}

	public void OnButtonLessPressed(ColorButton button)
	{
		this.colours[button.id].amount = Mathf.Clamp(this.colours[button.id].amount - 1, 1, 9);
		button.NumberText.text = string.Empty + this.colours[button.id].amount;
		this.SaveInfo();
	}

	public void OnButtonRemovePressed(ColorButton button)
	{
		if (this.ColorButtonVisible > 1)
		{
			this.ColorButtonVisible--;
			this.ShowColorButton(this.ColorButtonVisible);
			// Always removes the last entry, matching the last button being hidden; the button
			// argument is not used.
			this.colours.RemoveAt(this.colours.Count - 1);
			this.SaveInfo();
		}
	}

	private Color HexToColor(string hex)
	{
		try
		{
			// Expects six hex digits in RRGGBB order with no '#'; any parse or length failure
			// falls through to the fallback colour (0,255,255).
			byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
			return new Color32(r, g, b, byte.MaxValue);
		}
		catch (System.Exception)
		{
		}
		return new Color32(0, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	private void SaveInfo()
	{
		// Requires CurrentOption to be a valid index into optionButtons.
		this.optionButtons[this.CurrentOption].SaveColor(this.colours);
		this.UpdatePattern();
	}

	public void OnButtonPressedAntenna(int dir)
	{
		// Wraps at both ends: with 4 antennas, stepping -1 from 0 gives 3 and +1 from 3 gives 0.
		int antennaID = this.GetSaveAntennaID() + dir;
		int antennaCount = this.MyAntennaManager.AllAntenna.Length;
		if (antennaID < 0)
		{
			antennaID = antennaCount - 1;
		}
		else if (antennaID >= antennaCount)
		{
			antennaID = 0;
		}
		PlayerPrefs.SetInt("_AntennaID", antennaID);
		this.UpdateAntennaRenderer();
	}

	public void UpdatePattern()
	{
		// There is nothing to update until the menu spawns a preview snake.
		if (this.MySnakeManager.PreviewSnake == null)
		{
			return;
		}
		this.MySnakeManager.PreviewSnake.colourPattern.Clear();
		this.MySnakeManager.PreviewSnake.colourPatternFade.Clear();
		// With an empty list the pattern stays cleared and the nameplate keeps its previous
		// colour.
		if (this.colours.Count > 0)
		{
			for (int i = 0; i < this.colours.Count; i++)
			{
				for (int j = 0; j < this.colours[i].amount; j++)
				{
					this.MySnakeManager.PreviewSnake.AddColorPattern(this.colours[i].color);
				}
			}
			this.MySnakeManager.PreviewSnake.NamePlate.color = this.colours[0].color;
		}
	}


	public ButtonColorOption[] optionButtons;

	/// <summary>
	/// -1 means no option selected yet, 0 is random, and higher values index optionButtons.
	/// </summary>
	private int CurrentOption;

	public Color OptionSelectColor;

	public Color OptionNonSelectColor;

	public ColorButton colorButtonPrefab;

	public MyColorPicker myColorPicker;

	public Image AntennaPreview;

	public Image AntennaPreviewTip;

	/// <summary>
	/// Number of colour buttons shown; the add and remove handlers keep it equal to colours.Count.
	/// </summary>
	public int ColorButtonVisible;

	public Image RandomButtonColor;

	/// <summary>
	/// Filled in Awake; each list index equals that button's id.
	/// </summary>
	private List<ColorButton> ColorButtons = new List<ColorButton>();

	public SnakeManager MySnakeManager;

	public List<ButtonColorOption.ColorInfo> colours = new List<ButtonColorOption.ColorInfo>();

	public AntennaManager MyAntennaManager;
}
