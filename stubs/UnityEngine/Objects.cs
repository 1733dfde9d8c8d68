// UnityEngine stand-in (not Unity): objects, components and behaviours, in their plainest form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		/// <summary>
		/// A destroyed object equals null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			if (a is null || a.destroyed)
				return b is null || b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Takes effect at the end of the frame; a destroyed object takes its children with it.
		/// </summary>
		public static void Destroy(Object obj) { Engine.destroying.Add((GameObject)obj); }

		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

		public static Object Instantiate(Object original) { return Clone((GameObject)original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = Clone((GameObject)original, null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		private static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.tag = original.tag;
			clone.activeSelf = original.activeSelf;
			clone.transform.position = original.transform.position;
			clone.transform.rotation = original.transform.rotation;
			clone.transform.parent = parent;
			foreach (Component c in original.components)
			{
				// Every field is copied, private ones included, and lists or arrays are shared
				// with the original; Unity copies only serialized fields and gives the clone its
				// own lists.
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = clone;
				if (copy is MonoBehaviour)
					((MonoBehaviour)copy).started = false;
				clone.components.Add(copy);
			}
			foreach (Transform child in original.transform)
				Clone(child.gameObject, clone.transform);
			return clone;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal bool keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>
		/// Transform is never added to components, so asking for a Transform gives null here, where
		/// Unity returns the object's transform.
		/// </summary>
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only this flag changes, so children stay active and keep updating, and no OnEnable or
		/// OnDisable is sent; in Unity, a parent's state carries to its children.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name); }

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	/// <summary>
	/// Positions and rotations are kept in world space; a parent only groups its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
		public int childCount { get { return children.Count; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Vector3 forward
		{
			get
			{
				Vector3 e = rotation.eulerAngles * Mathf.Deg2Rad;
				return new Vector3(Mathf.Cos(e.x) * Mathf.Sin(e.y), -Mathf.Sin(e.x), Mathf.Cos(e.x) * Mathf.Cos(e.y));
			}
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			float flat = Mathf.Sqrt(d.x * d.x + d.z * d.z);
			rotation = Quaternion.Euler(new Vector3(-Mathf.Atan2(d.y, flat), Mathf.Atan2(d.x, d.z), 0) * Mathf.Rad2Deg);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time) { StartCoroutine(InvokeRoutine(methodName, time)); }

		private IEnumerator InvokeRoutine(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName);
		}

		/// <summary>
		/// Runs the routine up to its first yield now; the engine resumes it on game time.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	/// <summary>
	/// A sphere around its object's position.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}
}
