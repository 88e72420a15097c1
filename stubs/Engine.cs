// Stand-in for Unity's scene loading and frame loop: scenes are builders that the start registers by
// name; frames run on game time and call Awake, Start and Update, Invoke timers, coroutines and tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		internal static float time;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Component> components = new List<Component>();
		private static readonly List<(GameObject owner, IEnumerator job)> jobs = new List<(GameObject, IEnumerator)>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<string> log = new List<string>();

		public static string Scene { get; private set; }

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Drops the old scene's objects but the kept ones, then builds the new scene.
		public static void LoadScene(string name)
		{
			foreach (var o in objects.Where(o => !IsKept(o)).ToList())
			{
				Remove(o);
			}
			Scene = name;
			Log("scene: " + name);
			scenes[name]();
		}

		// Runs frames until nothing is pending and Update has had a few frames to act on the outcome.
		public static void RunUntilIdle()
		{
			for (int idle = 0, frames = 0; idle < 3 && frames < 18000; frames++)
			{
				Frame();
				idle = jobs.Count > 0 ? 0 : idle + 1;
			}
		}

		// The components of the objects that are active in the hierarchy.
		public static List<T> FindAll<T>() where T : Component
		{
			return components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
		}

		// What was logged since the last call.
		public static List<string> TakeLog()
		{
			var lines = log.ToList();
			log.Clear();
			return lines;
		}

		internal static void Log(string line)
		{
			log.Add(line);
		}

		private static void Frame()
		{
			time += FrameTime;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
			{
				if (!b.started && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
			{
				if (b.started && b.gameObject.activeInHierarchy)
				{
					Call(b, "Update");
				}
			}
			foreach (var j in jobs.ToList())
			{
				if (j.owner.destroyed || !j.job.MoveNext())
				{
					jobs.Remove(j);
				}
			}
		}

		internal static void Add(Component component)
		{
			components.Add(component);
			if (component.gameObject.activeInHierarchy)
			{
				Call(component, "Awake");
			}
		}

		internal static void Remove(GameObject o)
		{
			o.destroyed = true;
			objects.Remove(o);
			components.RemoveAll(c => c.gameObject == o);
			jobs.RemoveAll(j => j.owner == o);
		}

		private static bool IsKept(GameObject o)
		{
			return o.kept || (o.transform.parent != null && IsKept(o.transform.parent.gameObject));
		}

		// A job steps once a frame until it ends or its owner is gone.
		internal static void Run(GameObject owner, IEnumerator job)
		{
			jobs.Add((owner, job));
		}

		// Calls the action after that much game time, unless its owner is gone by then.
		internal static void After(GameObject owner, float seconds, Action action)
		{
			Run(owner, Until(time + seconds, action));
		}

		private static IEnumerator Until(float end, Action action)
		{
			while (time < end)
			{
				yield return null;
			}
			action();
		}

		// Calls a method by name, private ones too, with the value when it takes one.
		internal static void Call(Component component, string methodName, object value = null)
		{
			var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
