// HOTween replacement (not HOTween): tweens fields and properties of type Vector3, Color and float
// from their value now to an end value over game time, updated each frame by a kept object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear }

	public class TweenParms
	{
		internal List<(string name, object end)> props = new List<(string name, object end)>();

		public TweenParms Prop(string propName, object endVal)
		{
			props.Add((propName, endVal));
			return this;
		}

		/// <summary>
		/// Linear is the only ease here, so every tween is linear.
		/// </summary>
		public TweenParms Ease(EaseType easeType) { return this; }
	}

	public static class HOTween
	{
		private static Tweens tweens;

		public static void Init()
		{
			if (tweens != null)
				return;
			GameObject runner = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(runner);
			tweens = runner.AddComponent<Tweens>();
		}

		/// <summary>
		/// HOTween.To returns a Tweener; this stub returns nothing.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms)
		{
			Init();
			foreach (var prop in parms.props)
				tweens.Add(target, prop.name, prop.end, duration);
		}
	}

	internal class Tweens : MonoBehaviour
	{
		private List<(object target, FieldInfo field, PropertyInfo property, object from, object to, float start, float duration)> running = new List<(object, FieldInfo, PropertyInfo, object, object, float, float)>();

		public void Add(object target, string name, object to, float duration)
		{
			FieldInfo field = target.GetType().GetField(name);
			PropertyInfo property = target.GetType().GetProperty(name);
			object from = field != null ? field.GetValue(target) : property.GetValue(target);
			running.Add((target, field, property, from, from is float ? Convert.ToSingle(to) : to, Time.time, duration));
		}

		private void Update()
		{
			foreach (var t in running.ToArray())
			{
				float k = Mathf.Clamp((Time.time - t.start) / t.duration, 0, 1);
				object value = Lerp(t.from, t.to, k);
				if (t.field != null)
					t.field.SetValue(t.target, value);
				else
					t.property.SetValue(t.target, value);
				if (k == 1)
					running.Remove(t);
			}
		}

		private static object Lerp(object from, object to, float k)
		{
			if (from is Vector3)
				return (Vector3)from + ((Vector3)to - (Vector3)from) * k;
			if (from is Color)
			{
				Color a = (Color)from, b = (Color)to;
				return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
			}
			return (float)from + ((float)to - (float)from) * k;
		}
	}
}
