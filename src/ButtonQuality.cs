/*
 * Keeps an HD/SD flag in a static field backed by PlayerPrefs, defaulting to HD. It applies the
 * flag by setting a label and swapping the shader on a shared material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonQuality : MonoBehaviour {
	public Text text;
	public Material material;
	public Shader sdShader;
	public Shader hdShader;
	
	private static bool LoadedIsHD = false;
	private static bool _EnableHD;
	
	
	/// <summary>
	/// PlayerPrefs is read only on the first call; later calls return the cached value shared by
	/// all instances.
	/// </summary>
	public static bool EnabledHD() {
		if(!LoadedIsHD) {
			_EnableHD = PlayerPrefs.GetInt("_IsHD", 1) == 1;
			LoadedIsHD = true;
		}
		return _EnableHD;
	}
	
	void Awake () {
		EnabledHD();
		UpdateRenderer();
	}
	
	public void ToggleQuality() {
		_EnableHD = !_EnableHD;
		PlayerPrefs.SetInt("_IsHD", _EnableHD?1:0);
		
		UpdateRenderer();
	}
	
	private void UpdateRenderer() {
		text.text = _EnableHD ? "HD" : "SD";
		material.shader = _EnableHD ? hdShader : sdShader;
	}
}
