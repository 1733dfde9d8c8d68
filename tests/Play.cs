using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example in a scene with a prefs file of its own, and types commands into it.
/// </summary>
public static class Play
{
	public static string prefs;

	public static void Boot(string scene = "Start", params string[] savedPrefs)
	{
		prefs = Path.GetTempFileName();
		File.WriteAllLines(prefs, savedPrefs);
		Example.Begin(scene, prefs);
	}

	public static string Run(params string[] commands)
	{
		foreach (string command in commands)
			Example.Run(command);
		return Example.Show();
	}

	/// <summary>
	/// Frames with the keys held until the screen shows the text; returns every screen seen.
	/// </summary>
	public static string Until(string text, float seconds, params KeyCode[] keys)
	{
		string seen = string.Empty;
		for (float t = 0; t < seconds && !Example.Show().Contains(text); t += 0.25f)
		{
			Example.Frames(0.25f, keys);
			seen += Example.Show();
		}
		return seen;
	}

	/// <summary>
	/// Freeplay on City A, until the pregame is over.
	/// </summary>
	public static void FreeplayRace()
	{
		Boot();
		Run("wait 0.3", "S", "Space", "S", "Space", "wait 3");
	}

	public static PlayerController Human() { return GameObject.FindWithTag("Player").GetComponent<PlayerController>(); }

	public static GameController Controller() { return GameObject.FindWithTag("GameController").GetComponent<GameController>(); }
}
