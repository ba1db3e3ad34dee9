using UnityEngine;

/// <summary>
/// Names for the opponents, picked at random from a plain list.
/// </summary>
public static class Names
{
	private static readonly string[] List =
	{
		"Slinky", "Noodle", "Viper", "Wiggles", "Sidewinder", "Mamba", "Cobra", "Python", "Squiggle", "Zigzag",
		"Fang", "Scales", "Hisser", "Slider", "Coily", "Rattler", "Kaa", "Boa", "Nibbles", "Twister",
		"Shadow", "Blaze", "Comet", "Pixel", "Turbo", "Ziggy", "Mochi", "Pepper", "Biscuit", "Sprinkles",
		"Rex", "Luna", "Nova", "Echo", "Dash", "Bolt", "Flash", "Sonic", "Tango", "Jinx"
	};

	public static string Generate()
	{
		return List[Random.Range(0, List.Length)];
	}
}
