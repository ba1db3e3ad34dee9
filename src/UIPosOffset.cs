/*
 * Places a RectTransform against a side of a 300-unit-tall area whose width follows the screen
 * aspect. It runs on Awake, in the editor too, or when Forced is called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPosOffset : MonoBehaviour {
	//offsets
	public int xOffset=0;
	public int yOffset=0;

	public int LeftLimit = int.MinValue;
	public int RightLimit = int.MaxValue;
	
	void Awake () {
		//calculate default positions	
		float height = 300;
		float width = height * Screen.width / Screen.height;
		
		RectTransform tr = GetComponent<RectTransform>();

		Vector2 anchoredPos = tr.anchoredPosition;
		
		// Negative offsets measure from +width or +height, positive ones from -width or -height,
		// and zero keeps the current value; e.g. at 16:9, xOffset -20 gives x 513.3.
		if(xOffset < 0)
			anchoredPos.x = width + xOffset;
		if(xOffset > 0)
			anchoredPos.x = -width + xOffset;
		
		if(yOffset < 0)
			anchoredPos.y = height + yOffset;
		if(yOffset > 0)
			anchoredPos.y = -height + yOffset;
		
		// A positive xOffset is clamped at LeftLimit; any other value is clamped at RightLimit.
		if( xOffset > 0 )
			anchoredPos.x = Mathf.Max(anchoredPos.x, LeftLimit);
		else
			anchoredPos.x = Mathf.Min(anchoredPos.x, RightLimit);
		
		tr.anchoredPosition = anchoredPos;
	}
	
	public void Forced() {
		Awake();
	}
}
