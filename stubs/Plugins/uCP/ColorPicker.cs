// Stand-in for the parts of the uCP colour picker that the game uses: the picker, its HSV value, the axes and the gradient graphic.
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace uCP
{
	public enum ColorAxis { Red, Green, Blue, Hue, Saturation, Value, Alpha }

	public struct HSV
	{
		public float h, s, v, a;

		public HSV(float h, float s, float v, float a)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = a;
		}

		public static implicit operator Color(HSV hsv) => new HSBColor(hsv.h, hsv.s, hsv.v, hsv.a).ToColor();

		public static implicit operator HSV(Color color)
		{
			HSBColor c = HSBColor.FromColor(color);
			return new HSV(c.h, c.s, c.b, c.a);
		}
	}

	public class ColorPicker : MonoBehaviour
	{
		public HSV hsv = new HSV(0, 0, 1, 1);
		public UnityEvent<Color> OnChange = new UnityEvent<Color>();
		public UnityEvent<HSV> OnChange_HSV = new UnityEvent<HSV>();

		public Color color
		{
			get => hsv;
			set
			{
				hsv = value;
				UpdateUI();
			}
		}

		public void UpdateUI()
		{
			OnChange.Invoke(color);
			OnChange_HSV.Invoke(hsv);
		}

		/// <summary>Takes "#RRGGBB"; anything else is ignored.</summary>
		public void SetColorByColorCode(string code)
		{
			if (code.Length == 7 && code[0] == '#' && int.TryParse(code.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
				color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
		}
	}

	/// <summary>A rectangle shaded between four corner colours; nothing renders here.</summary>
	public class GradationUI : Graphic
	{
		public Color[] colors = { Color.white, Color.white, Color.white, Color.white };

		/// <summary>Would redraw the corners; the colours are kept in colors.</summary>
		public void UpdateColors() { }
	}
}
