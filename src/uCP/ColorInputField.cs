/*
 * Links one text field to a single channel of the parent ColorPicker, in both directions. Edits
 * are read in the range 0 to 255, or 0 to 359 for hue, scaled to 0..1 and written to the picker.
 * HSV changes from the picker are scaled back and shown in the text as whole numbers. Awake
 * fetches the InputField and attaches both listeners.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace uCP
{
	[RequireComponent(typeof (InputField)), AddComponentMenu("uCP/Color Input Field")]
	public class ColorInputField : MonoBehaviour
	{
        [NonSerialized]
	    public InputField inputField;
        [NonSerialized]
	    public ColorPicker _colorPicker;
        public ColorAxis Property;

	    public ColorPicker colorPicker
	    {
	        get
	        {
	            if (_colorPicker == null)
	            {
	                _colorPicker = GetComponentInParent<ColorPicker>();
	            }
	            return _colorPicker;
	        }
            set
	        {
	            if (_colorPicker != null)
	            {
                    _colorPicker.OnChange_HSV.RemoveListener(UpdateUI);
	            }
	            _colorPicker = value;
                _colorPicker.OnChange_HSV.AddListener(UpdateUI);
	        }
	    }

		protected virtual void Awake()
		{
            inputField = GetComponent<InputField>();
			inputField.onEndEdit.AddListener(endEdit);
			colorPicker.OnChange_HSV.AddListener(UpdateUI);
		}


		protected virtual void endEdit(string s)
		{
			// An empty entry leaves both the picker and the text as they are.
			if (!String.IsNullOrEmpty(s))
			{
				float value;
				// Text that is not a number leaves it unchanged too, and the field shows the value
				// again.
				if (!float.TryParse(s, out value))
				{
					UpdateUI(colorPicker.hsv);
					return;
				}
				// For example, "128" on Red gives 128/255 ≈ 0.502, while "400" on Hue gives about
				// 1.11, which is clamped to 1.
				if (Property == ColorAxis.Hue)
					value /= 359;
				else value /= 255;
				value = Mathf.Clamp01(value);
				Color c = colorPicker.color;
				switch (Property)
				{
					case ColorAxis.Red:
						c.r = value;
						break;
					case ColorAxis.Green:
						c.g = value;
						break;
					case ColorAxis.Blue:
						c.b = value;
						break;
				}
				// Only the RGB cases change c, so for the HSV axes the picker colour is not
				// assigned again.
				if (c != colorPicker.color)
				{
					colorPicker.color = c;
				}
				// The HSV axes go straight into colorPicker.hsv rather than through
				// colorPicker.color.
				switch (Property)
				{
					case ColorAxis.Hue:
						colorPicker.hsv.h = value;
						break;
					case ColorAxis.Saturation:
						colorPicker.hsv.s = value;
						break;
					case ColorAxis.Value:
						colorPicker.hsv.v = value;
						break;
					case ColorAxis.Alpha:
						colorPicker.hsv.a = value;
						break;
				}
				colorPicker.UpdateUI();
			}
		}

		protected virtual void UpdateUI(HSV hsv)
		{
			switch (Property)
			{
				case ColorAxis.Red:
					// The RGB axes first convert the HSV value to a Color. F0 rounds to a whole
					// number, so r = 0.25 shows "64" (63.75), which reads back as 64/255, not
					// exactly 0.25.
					inputField.text = (((Color) hsv).r*255f).ToString("F0");
					break;
				case ColorAxis.Green:
					inputField.text = (((Color) hsv).g*255f).ToString("F0");
					break;
				case ColorAxis.Blue:
					inputField.text = (((Color) hsv).b*255f).ToString("F0");
					break;
				case ColorAxis.Hue:
					inputField.text = (hsv.h*359f).ToString("F0");
					break;
				case ColorAxis.Saturation:
					inputField.text = (hsv.s*255f).ToString("F0");
					break;
				case ColorAxis.Value:
					inputField.text = (hsv.v*255f).ToString("F0");
					break;
				case ColorAxis.Alpha:
					inputField.text = (hsv.a*255f).ToString("F0");
					break;
			}
		}
	}
}
