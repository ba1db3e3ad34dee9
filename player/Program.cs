using System;
using UnityEngine;

/// <summary>Launches the scene and reads the player's commands from standard input, one a line.</summary>
public static class Program
{
	public static void Main()
	{
		Scene scene = Scene.Load(Environment.TickCount);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = scene.Execute(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		PlayerPrefs.Save();
	}
}
