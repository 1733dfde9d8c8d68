// The start: plays the engine's part for the game's scripts. Each scene's objects are built here
// in code in place of Unity scenes and prefabs; art and sound are names only. Commands come from
// standard input, one a line, and the screen is printed after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// Each Engine.Step advances game time by this fixed step (scaled by Time.timeScale), so 60
	/// steps make one game second.
	/// </summary>
	public const float frame = 1f / 60f;
	/// <summary>
	/// Every name here is a scene built by BuildTrack, so all tracks share one layout; registered
	/// after Start and Menu, they get build indices 2 to 7 and Network gets 8.
	/// </summary>
	public static readonly string[] tracks = { "City A", "Dirt A", "Desert A", "Ice A", "City B", "Dirt B" };
	/// <summary>
	/// The track's radius is the human's turning circle (PlayerController.turnSpeed, 12 degrees a
	/// unit), so holding W and A drives along it.
	/// </summary>
	private const float radius = Mathf.Rad2Deg / 12f;

	public static void Main(string[] args)
	{
		// The prefs file goes in the user's local application data folder; CreateDirectory does
		// nothing when the folder already exists.
		string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		Directory.CreateDirectory(folder);
		Begin(args.Length > 0 ? args[0] : "Start", Path.Combine(folder, "kart-prefs.txt"));
		Console.WriteLine(Show());
		string line;
		// Input ends the loop at end of stream, and a script ends it by setting Engine.quit.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				// A bad command, such as an unknown key name or a number that won't parse, is
				// reported here and the loop goes on, still printing the screen.
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
			}
			Console.WriteLine(Show());
		}
	}

	/// <summary>
	/// Starts anew in the named scene, with the saved prefs in the given file.
	/// </summary>
	public static void Begin(string scene, string prefs)
	{
		// Scenes are registered only once, so a second Begin reuses the list instead of adding
		// duplicate names.
		if (Engine.scenes.Count == 0)
		{
			Engine.scenes.Add(("Start", BuildStart));
			Engine.scenes.Add(("Menu", BuildMenu));
			foreach (string track in tracks)
				Engine.scenes.Add((track, BuildTrack));
			Engine.scenes.Add(("Network", BuildNetwork));
		}
		// Set before the scene is built, so its scripts read and write this file.
		PlayerPrefs.path = prefs;
		Engine.Start(scene);
		// 0.1 seconds is 6 frames, enough for every behaviour's Start and a few Updates before the
		// first screen is printed.
		Frames(0.1f);
	}

	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ');
		// The text after the command word, used whole by the commands that take a free-form
		// argument.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
		case "hold":
			// The last word is the seconds and the words between are key names: "hold W A 2" holds
			// W and A for 120 frames, and "hold 2" just waits.
			Frames(float.Parse(words.Last(), CultureInfo.InvariantCulture), words.Skip(1).SkipLast(1).Select(Enum.Parse<KeyCode>).ToArray());
			break;
		case "wait":
			Frames(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "type":
			// The escapes \b and \n in the command become backspace and newline characters, all
			// delivered in one frame's input string.
			Input.inputString = rest.Replace("\\b", "\b").Replace("\\n", "\n");
			Engine.Step(frame);
			break;
		case "click":
			// Names the GUI control to press; Engine.Step clears it at the end of the frame.
			GUI.clicked = rest;
			Engine.Step(frame);
			break;
		case "host":
			// The game is listed under the type "UniqueGameName" with the given name, so a
			// RequestHostList for that type finds it.
			MasterServer.RegisterHost("UniqueGameName", rest);
			break;
		case "connect":
			// Does nothing unless this process is a server.
			Engine.ConnectPlayer();
			break;
		case "disconnect":
			// An empty number makes the most recently connected player leave.
			Engine.DisconnectPlayer(rest);
			break;
		default:
			// Any other word is a key name, reported as pressed in this one frame only.
			Input.keysDown.Add(Enum.Parse<KeyCode>(words[0]));
			Engine.Step(frame);
			break;
		}
		// Each command is followed by 6 more frames so its effects settle before the screen is
		// printed.
		Frames(0.1f);
	}

	/// <summary>
	/// Frames for that long, with the keys held (and down in the first frame).
	/// </summary>
	public static void Frames(float seconds, params KeyCode[] held)
	{
		// The frame count is rounded: 0.1 / (1/60) gives 6 frames, while 0.005 gives 0.3, which
		// rounds to 0, so no frame runs.
		for (int i = 0; i < Math.Round(seconds / frame) && !Engine.quit; i++)
		{
			// Engine.Step clears both key sets at the end of every frame, so held keys are added
			// again each frame, and marked down only in the first.
			if (i == 0)
				Input.keysDown.UnionWith(held);
			Input.keys.UnionWith(held);
			Engine.Step(frame);
		}
	}

	public static string Show()
	{
		IEnumerable<GameObject> active = Engine.objects.Where(o => o.activeSelf);
		// Meshes with empty text or zero alpha are left out, so a blinking label vanishes from the
		// screen on its invisible frames.
		IEnumerable<tk2dTextMesh> meshes = active.Select(o => o.GetComponent<tk2dTextMesh>()).Where(m => m != null && m.text != string.Empty && m.color.a > 0);
		IEnumerable<tk2dSprite> sprites = active.Select(o => o.GetComponent<tk2dSprite>()).Where(s => s != null && s.color.a > 0);
		GameObject music = GameObject.FindWithTag("MusicManager"), camera = GameObject.FindWithTag("MainCamera");
		AudioSource source = music == null ? null : music.GetComponent<AudioSource>();
		// Text with red below 1 is marked grey, and a sprite's alpha is shown only while it is
		// partly transparent.
		return "== " + Application.loadedLevelName + " ==\ntext: " + string.Join(" | ", meshes.Select(m => m.text + (m.color.r < 1 ? " (grey)" : string.Empty)))
			+ "\ngui: " + string.Join(" ", GUI.controls)
			+ "\nsprites: " + string.Join(", ", sprites.Select(s => s.spriteName + " " + s.transform.position + (s.color.a < 1 ? " alpha " + s.color.a.ToString("0.0") : string.Empty)))
			+ "\nmusic: " + (source != null && source.isPlaying ? source.clip.name + " at " + source.volume.ToString("0.00") : "none")
			+ (camera == null ? string.Empty : ", camera field of view " + camera.camera.fieldOfView.ToString("0"))
			+ "\nscreen: " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + (UnityEngine.Screen.fullScreen ? " fullscreen" : " windowed");
	}

	private static GameObject Make(string name, string tag = "Untagged", Vector3 position = new Vector3(), Transform parent = null)
	{
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.position = position;
		// Transforms keep world positions, so setting the parent after the position doesn't move
		// the object.
		o.transform.parent = parent;
		return o;
	}

	private static GameObject Sprite(string name, string sprite, Vector3 position = new Vector3())
	{
		GameObject o = Make(name, "Untagged", position);
		o.AddComponent<tk2dSprite>().SetSprite(sprite);
		return o;
	}

	private static tk2dTextMesh Text(string name, Transform parent, string text = "")
	{
		tk2dTextMesh mesh = Make(name, "Untagged", new Vector3(), parent).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// Engine.Physics sends OnTriggerEnter when a collider on an object with a rigidbody comes
	/// closer than the sum of both radii.
	/// </summary>
	private static void Trigger(GameObject o, float radius)
	{
		Collider trigger = o.AddComponent<Collider>();
		trigger.isTrigger = true;
		trigger.radius = radius;
	}

	private static Vector3 OnCircle(float degrees)
	{
		// 0 degrees gives (radius, 0, 0) and 90 gives (0, 0, radius), with radius about 57.3 / 12,
		// or 4.77 units.
		return new Vector3(Mathf.Cos(degrees * Mathf.Deg2Rad), 0, Mathf.Sin(degrees * Mathf.Deg2Rad)) * radius;
	}

	private static void BuildStart()
	{
		GameController controller = Make("GameController", "GameController").AddComponent<GameController>();
		GameObject racer = Make("Racer");
		racer.AddComponent<Rigidbody>();
		racer.AddComponent<Collider>().radius = 0.3f;
		racer.AddComponent<tk2dSprite>();
		racer.AddComponent<PlayerController>();
		racer.AddComponent<AI>();
		racer.AddComponent<PlayerCollisions>();
		// Prefab takes the racer out of the scene, so only the clones made from it take part; the
		// item and explosion are handled the same way.
		controller.playerPrefab = Engine.Prefab(racer);
		GameObject item = Sprite("Item", null);
		item.AddComponent<Item>();
		Trigger(item, 0.5f);
		controller.itemPrefab = Engine.Prefab(item);
		controller.explosionPrefab = Engine.Prefab(Sprite("Explosion", "explosion"));

		GameObject music = Make("MusicManager", "MusicManager");
		music.AddComponent<AudioSource>();
		MusicManager manager = music.AddComponent<MusicManager>();
		manager.desert = new AudioClip { name = "desert" };
		manager.menu = new AudioClip { name = "menu" };
		manager.dirt = new AudioClip { name = "dirt" };
		manager.snow = new AudioClip { name = "snow" };
		manager.city = new AudioClip { name = "city" };
		manager.stat = new AudioClip { name = "stat" };
	}

	private static void BuildMenu()
	{
		GameObject menu = Make("MenuManager");
		menu.AddComponent<MenuManager>().optionMeshes = Enumerable.Range(0, 5).Select(i => Text("Option " + i, menu.transform)).ToArray();
	}

	/// <summary>
	/// One small layout for every track: 8 checkpoints around a circle, made out of id order as a
	/// scene may hold them, and the grid on the circle behind checkpoint 0, heading along it.
	/// </summary>
	private static void BuildTrack()
	{
		// Built from id 7 down to 0, 45 degrees apart: checkpoint 2 sits at 90 degrees, and the
		// scene lists them in reverse id order.
		for (int id = 7; id >= 0; id--)
		{
			GameObject checkpoint = Make("Checkpoint " + id, "Checkpoint", OnCircle(45 * id));
			checkpoint.AddComponent<Checkpoint>().id = id;
			Trigger(checkpoint, 1f);
		}
		Transform starts = Make("StartPoints", "StartPoints").transform;
		for (int i = 1; i <= 8; i++)
			Make("Start " + i, "Untagged", OnCircle(-5 * i), starts).transform.rotation = Quaternion.Euler(new Vector3(0, 5 * i, 0));

		GameGUI gui = Make("GUI", "GUI").AddComponent<GameGUI>();
		gui.time = Text("Time", gui.transform);
		gui.speed = Text("Speed", gui.transform);
		gui.lap = Text("Lap", gui.transform);
		gui.pos = Text("Pos", gui.transform);
		// Raised to y 5 and hidden until a racer holds an item.
		gui.itemIcon = Sprite("ItemIcon", null, new Vector3(0, 5, 0)).GetComponent<tk2dSprite>();
		gui.itemIcon.gameObject.SetActive(false);
		gui.eliminated = Text("Eliminated", gui.transform);
		gui.eliminated.gameObject.AddComponent<EliminatedLabel>();
		gui.eliminated.gameObject.SetActive(false);
		gui.results = Text("Results", gui.transform, "Results");
		gui.results.gameObject.SetActive(false);
		gui.placePrefab = Engine.Prefab(Text("Place", null).gameObject);

		Make("MainCamera", "MainCamera", new Vector3(0, 10, -8)).AddComponent<Camera>();
		Make("FlyingObjects");
		// Placed at 112.5 degrees, halfway between checkpoints 2 and 3.
		Trigger(Sprite("Crystal", "crystal", OnCircle(112.5f)), 0.3f);
		Make("Map").AddComponent<Map>();
	}

	private static void BuildNetwork()
	{
		GameObject manager = Make("NetworkManager");
		manager.AddComponent<NetworkView>();
		manager.AddComponent<NetworkManager>().playerPrefab = Engine.Prefab(Sprite("NetworkPlayer", "player"));
	}
}
