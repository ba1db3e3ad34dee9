/*
 * Sends each colour chosen in the picker to the selected swatch button and to the matching palette
 * entry on the canvas, then has the canvas redraw its pattern.
 */
using UnityEngine;
using uCP;
using UnityEngine.UI;

public class MyColorPicker : MonoBehaviour
{
    public CanvasEdit canvasEdit;
	public ColorPicker colorPicker;
	public ColorButton TargetImage;

	public void Awake () {
		colorPicker.OnChange.AddListener(OnChange);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnChange (Color color)
	{
		if(TargetImage  != null)
		{
		    TargetImage.ButtonImage.color = color;
            // The button's id is the index into canvasEdit.colours.
            canvasEdit.colours[TargetImage.id].color = color;
            canvasEdit.UpdatePattern();
        }
    }

   /// <summary>
   /// Alpha is dropped; for example, (255, 128, 0) gives "FF8000".
   /// </summary>
   private string ColorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");

        return hex;
    }
}
