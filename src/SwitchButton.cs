/*
 * Swaps the move and dash touch areas between screen sides, saves the choice in PlayerPrefs and
 * animates the switch icon after each press. Init must run once to load the saved choice, where 1,
 * the default, means the regular layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour
{
	public RectTransform SwitchIcon;

	public UIPosOffset MoveArea;

	public UIPosOffset DashArea;

	private float alpha = 1f;

	private bool Regular = true;

	public void OnButtonPressed()
	{
		// Starting below zero holds the icon at its start for about 0.3 s before a 0.625 s
		// shrink-and-drop to its end.
		alpha = -0.5f;
		Regular = !Regular;
		PlayerPrefs.SetInt("_joystickSetting", Regular ? 1 : 0);
		UpdatePosition();
	}

	public void Init()
	{
		Regular = PlayerPrefs.GetInt("_joystickSetting", 1) == 1;
		UpdatePosition();
		Update();
	}

	private void UpdatePosition()
	{
		if (Regular)
		{
			MoveArea.xOffset = 110;
			DashArea.xOffset = -110;
			MoveArea.Forced();
			DashArea.Forced();
		}
		else
		{
			MoveArea.xOffset = -110;
			DashArea.xOffset = 110;
			MoveArea.Forced();
			DashArea.Forced();
		}
	}

	public void Update()
	{
		if (!(alpha > 1f))
		{
			alpha += Time.deltaTime * 1.6f;
			float t = Mathf.Clamp01(alpha);
			Vector2 startPosition = new Vector2(0f, 44f);
			Vector2 startSize = new Vector2(100f, 100f);
			Vector2 endPosition = new Vector2(0f, -44f);
			Vector2 endSize = new Vector2(40f, 40f);
			SwitchIcon.anchoredPosition = Vector2.Lerp(startPosition, endPosition, t);
			SwitchIcon.sizeDelta = Vector2.Lerp(startSize, endSize, t);
		}
	}
}
