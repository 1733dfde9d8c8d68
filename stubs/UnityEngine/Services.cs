// UnityEngine stand-in (not Unity): time, input, saved prefs, screen, application, log and
// immediate-mode GUI; the host sets the input and the prefs file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
	}

	public enum KeyCode { None, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, Escape }

	public static class Input
	{
		/// <summary>
		/// Set by the host for one frame: the keys held, the keys that went down and the text typed.
		/// </summary>
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		public static string inputString = string.Empty;

		public static bool GetKey(KeyCode key) { return keys.Contains(key) || keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	/// <summary>
	/// Kept as key=value lines in the file at path.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path;

		public static bool HasKey(string key) { return Load().ContainsKey(key); }
		public static string GetString(string key) { return Load()[key]; }
		public static float GetFloat(string key) { return float.Parse(GetString(key), CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return int.Parse(GetString(key)); }
		public static void SetString(string key, string value) { Save(key, value); }
		public static void SetFloat(string key, float value) { Save(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetInt(string key, int value) { Save(key, value.ToString()); }

		private static Dictionary<string, string> Load()
		{
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
		}

		private static void Save(string key, string value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	/// <summary>
	/// A fixed list of modes stands in for the display; SetResolution records the mode.
	/// </summary>
	public static class Screen
	{
		public static Resolution[] resolutions =
		{
			new Resolution { width = 800, height = 600 },
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 },
		};
		public static int width, height;
		public static bool fullScreen;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform { WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName;
		public static int loadedLevel;

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) { Engine.loading = name; }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>
	/// Records the controls drawn in this frame's OnGUI; a button is pressed in the frame in which
	/// the host clicks its label.
	/// </summary>
	public static class GUI
	{
		public static List<string> controls = new List<string>();
		public static string clicked;

		public static bool Button(Rect position, string text)
		{
			controls.Add("[" + text + "]");
			return text == clicked;
		}

		public static string TextArea(Rect position, string text, int maxLength)
		{
			foreach (char c in Input.inputString)
				text = c == '\b' ? text.Substring(0, Math.Max(0, text.Length - 1)) : text + c;
			text = text.Substring(0, Math.Min(text.Length, maxLength));
			controls.Add("text: " + text);
			return text;
		}
	}
}
