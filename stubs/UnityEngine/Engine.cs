// UnityEngine stand-in (not Unity): the engine's part for the host that runs the game's scripts:
// the scene list, the frame loop, messages, coroutines, scene loads and trigger contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// The scenes in build order, each a name and what builds its objects.
		/// </summary>
		public static List<(string name, Action build)> scenes = new List<(string name, Action build)>();
		/// <summary>
		/// The objects of the scene, in creation order.
		/// </summary>
		public static List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static List<GameObject> destroying = new List<GameObject>();
		internal static string loading;
		private static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static List<NetworkPlayer> remotePlayers = new List<NetworkPlayer>();
		private static int playersEver;

		/// <summary>
		/// Starts anew in the named scene, as pressing Play in it would.
		/// </summary>
		public static void Start(string scene)
		{
			foreach (GameObject o in objects.ToList())
				Remove(o);
			destroying.Clear();
			routines.Clear();
			contacts.Clear();
			remotePlayers.Clear();
			MasterServer.hosts.Clear();
			Network.isServer = Network.isClient = quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Build(scene);
		}

		/// <summary>
		/// Takes an object and its children out of the scene, for Instantiate to clone.
		/// </summary>
		public static GameObject Prefab(GameObject prefab)
		{
			objects.Remove(prefab);
			foreach (Transform child in prefab.transform)
				Prefab(child.gameObject);
			return prefab;
		}

		public static void Step(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && b.enabled)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			Physics();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && b.enabled && b.gameObject.activeSelf)
					Call(b, "Update");
			}
			foreach (var r in routines.ToList())
			{
				if (r.wake <= Time.time && routines.Remove(r) && r.owner != null)
					Resume(r.owner, r.routine);
			}
			GUI.controls.Clear();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.enabled)
					Call(b, "OnGUI");
			}
			foreach (GameObject o in destroying)
				Remove(o);
			destroying.Clear();
			if (loading != null)
				Load();
			Input.keys.Clear();
			Input.keysDown.Clear();
			Input.inputString = string.Empty;
			GUI.clicked = null;
		}

		/// <summary>
		/// A remote player connects to this server.
		/// </summary>
		public static void ConnectPlayer()
		{
			if (!Network.isServer)
				return;
			remotePlayers.Add(new NetworkPlayer(++playersEver));
			Broadcast("OnPlayerConnected", remotePlayers.Last());
		}

		/// <summary>
		/// The remote player with that number, or else the one that connected last, leaves this server.
		/// </summary>
		public static void DisconnectPlayer(string number)
		{
			int index = remotePlayers.FindLastIndex(p => number == string.Empty || p.ToString() == number);
			if (index < 0)
				return;
			NetworkPlayer player = remotePlayers[index];
			remotePlayers.RemoveAt(index);
			Broadcast("OnPlayerDisconnected", player);
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours())
				Call(b, message, args);
		}

		internal static void Send(GameObject target, string message, params object[] args)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				Call(b, message, args);
		}

		/// <summary>
		/// Finds the message by name, private or public, and calls it if the behaviour has it.
		/// </summary>
		internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
		{
			var key = (behaviour.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo method))
				methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext())
				return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			routines.Add((owner, routine, Time.time + (wait == null ? 0 : wait.seconds)));
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>
		/// Moves each rigidbody by its velocity, then sends OnTriggerEnter to both sides when a
		/// trigger and a collider with a rigidbody start to overlap.
		/// </summary>
		private static void Physics()
		{
			List<Collider> colliders = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			foreach (Rigidbody body in objects.Where(o => o.activeSelf).Select(o => o.rigidbody).Where(r => r != null))
				body.transform.position += body.velocity * Time.deltaTime;
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
			{
				foreach (Collider other in colliders.Where(c => c.gameObject != trigger.gameObject && c.gameObject.rigidbody != null))
				{
					if (Vector3.Distance(trigger.transform.position, other.transform.position) >= trigger.radius + other.radius)
						contacts.Remove((trigger, other));
					else if (contacts.Add((trigger, other)) && trigger.enabled && other.enabled)
					{
						Send(trigger.gameObject, "OnTriggerEnter", other);
						Send(other.gameObject, "OnTriggerEnter", trigger);
					}
				}
			}
		}

		private static void Remove(GameObject o)
		{
			o.destroyed = true;
			o.components.ForEach(c => c.destroyed = true);
			objects.Remove(o);
			foreach (Transform child in o.transform)
				Remove(child.gameObject);
		}

		/// <summary>
		/// Destroys the objects not kept by DontDestroyOnLoad, builds the scene, then sends
		/// OnLevelWasLoaded with its build index.
		/// </summary>
		private static void Load()
		{
			foreach (GameObject o in objects.Where(o => !o.keep).ToList())
				Remove(o);
			string scene = loading;
			loading = null;
			Build(scene);
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}

		private static void Build(string scene)
		{
			Application.loadedLevel = scenes.FindIndex(s => s.name == scene);
			Application.loadedLevelName = scene;
			scenes[Application.loadedLevel].build();
		}
	}
}
