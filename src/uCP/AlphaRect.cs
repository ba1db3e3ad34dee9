/*
 * Fades a gradient element by one colour channel. Whenever the parent ColorPicker reports a new
 * HSV value, UpdateUI reads the chosen channel, inverts it if asked, writes it as the alpha of all
 * four gradient colours and redraws. The picker is found in the parents on first use, and the
 * setter moves the listener to a new picker.
 */
#region

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#endregion

namespace uCP
{
	[AddComponentMenu("uCP/Alpha Rect")]
	public class AlphaRect : GradationUI
	{
	    [NonSerialized]
	    public ColorPicker _colorPicker;
        public ColorAxis Property;
		public bool InverseValue;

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

		protected override void Awake()
		{
            // Outside play mode this returns before base.Awake, so no listener is attached in the
            // editor.
            if (!Application.isPlaying)
            {
                return;
            }
			base.Awake();
            
			colorPicker.OnChange_HSV.AddListener(UpdateUI);
		}


		public virtual void UpdateUI(HSV hsv)
		{
		    Color c = hsv;
		    // Stays 1, fully opaque, when Property matches no case.
		    float a = 1;
            switch (Property)
            {
                case ColorAxis.Red:
                    a = c.r;
                    break;
                case ColorAxis.Green:
                    a = c.g;
                    break;
                case ColorAxis.Blue:
                    a = c.b;
                    break;
                case ColorAxis.Hue:
                    a = hsv.h;
                    break;
                case ColorAxis.Saturation:
                    a = hsv.s;
                    break;
                case ColorAxis.Value:
                    a = hsv.v;
                    break;
                case ColorAxis.Alpha:
                    a = hsv.a;
                    break;
            }
            // For example, Red with r = 0.25 gives alpha 0.25, or 0.75 when InverseValue is set.
            colors[0].a = colors[1].a = colors[2].a = colors[3].a =InverseValue?1-a:a;
		    UpdateColors();
		}
	}
}
