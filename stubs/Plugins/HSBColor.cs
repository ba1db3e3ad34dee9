// Stand-in for the HSBColor helper: a colour as hue, saturation, brightness and alpha, each 0..1.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a = 1f)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color color) : this(0, 0, 0, color.a)
	{
		Color.RGBToHSV(color, out h, out s, out b);
	}

	public static HSBColor FromColor(Color color) => new HSBColor(color);

	/// <summary>The hue wraps into 0..1; saturation and brightness are held in 0..1.</summary>
	public Color ToColor()
	{
		Color c = Color.HSVToRGB(h - Mathf.Floor(h), Mathf.Clamp01(s), Mathf.Clamp01(b));
		c.a = a;
		return c;
	}
}
