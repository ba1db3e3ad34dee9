/*
 * Stores a list of color-and-amount pairs in PlayerPrefs under "sss_" plus the object's name, and
 * reads back at most five of them. If nothing usable is stored, it returns a copy of the
 * inspector-set default pattern. Each pair is saved as one seven-character block: one amount
 * digit, then six hex digits for RGB.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ButtonColorOption : MonoBehaviour {
	public Image buttonImage;
	[Serializable]
	public class ColorInfo {
		public Color color;
		public int amount;
	}
	
	public List<ColorInfo> defaultPattern = new List<ColorInfo>();
	
	public List<ColorInfo> GetColors() {
		string colors = PlayerPrefs.GetString("sss_" + name);
		
		// A stored string whose length is zero or not a multiple of seven is treated as absent, so
		// the defaults are returned.
		if(colors.Length>0 && colors.Length%7 == 0) { //each color stored in one block of 7 chars
			List<ColorInfo> cols = new List<ColorInfo>();
			
			// Only the first five blocks are read; e.g. a 42-character string holds six blocks but
			// yields five entries.
			int size = Math.Min(colors.Length / 7, 5);
			for(int i=0;i<size;i++) {
				string hexAndAmount = colors.Substring(i*7, 7);
				
				ColorInfo info = new ColorInfo();
				// The amount is one character parsed as a number, so a non-digit there makes
				// int.Parse throw.
				info.amount = int.Parse(string.Empty + hexAndAmount[0]);
				info.color = HexToColor(hexAndAmount.Substring(1,6));
				cols.Add(info);
			}
			return cols; 
		}
		return GetDefaultColors();
	}
	
	public List<ColorInfo> GetDefaultColors() {
		// Builds fresh ColorInfo objects so callers can edit the result without changing
		// defaultPattern.
		List<ColorInfo> cols = new List<ColorInfo>();
		
		for(int i=0;i<defaultPattern.Count;i++) {
			ColorInfo info = new ColorInfo();
			info.color = defaultPattern[i].color;
			info.amount = defaultPattern[i].amount;
			cols.Add(info);
		}
		return cols;
	}
	
	public void SaveColor(List<ColorInfo> color) {
		string colors= string.Empty;
		
		for(int i=0;i<color.Count;i++) {
			ColorInfo c = color[i];
			// The reader expects the amount to fill exactly one character, so only amounts 0 to 9
			// keep each block seven characters long.
			colors += c.amount;
			colors += ColorToHex(c.color);
		}
		PlayerPrefs.SetString("sss_" + name, colors);
	}
	
	/// <summary>
	/// Alpha is not written, so colors always come back with alpha 255.
	/// </summary>
	private string ColorToHex(Color32 color) {
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2"); //ToString for works with Hexadecimal format and takes 2 little elements to convert
		return hex;
	}
	
	private Color HexToColor(string hex) {
		try {
			byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r, g, b, 255);
		} catch (Exception) {}
		// Malformed hex falls back to opaque cyan instead of throwing.
		return new Color32(0, 255, 255, 255);
	}
}
