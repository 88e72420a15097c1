// Stand-in for iTween, the tween engine: moves, values and shakes run on the engine stand-in's game
// time and send their callbacks by name; every ease is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public enum EaseType
	{
		linear,
		easeOutBounce,
		easeInCubic
	}

	// Stop() ends every tween begun before it.
	private static int generation;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// Moves to x/y (only the given axes); without them it is only a timer.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Start(target, args, () =>
		{
			Vector3 from = target.transform.position;
			Vector3 to = new Vector3(args.ContainsKey("x") ? Get(args, "x") : from.x, args.ContainsKey("y") ? Get(args, "y") : from.y, from.z);
			return t => target.transform.position = from + new Vector3((to.x - from.x) * t, (to.y - from.y) * t, 0);
		});
	}

	// Sends onupdate each frame with the value between from and to.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Get(args, "from"), to = Get(args, "to");
		Start(target, args, () => t => target.SendMessage((string)args["onupdate"], from + (to - from) * t));
	}

	// Shakes by up to x/y, less and less, and ends where it was.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Start(target, args, () =>
		{
			Vector3 origin = target.transform.position;
			int sign = 1;
			return t => target.transform.position = origin + new Vector3(Get(args, "x") * (1 - t) * (sign = -sign), Get(args, "y") * (1 - t) * sign, 0);
		});
	}

	public static void Stop()
	{
		generation++;
	}

	private static void Start(GameObject target, Hashtable args, Func<Action<float>> begin)
	{
		Engine.Run(target, Tween(target, args, begin, generation, Engine.time + Get(args, "delay")));
	}

	// After the delay, steps 0..1 over time, then sends oncomplete; a pingpong goes back and forth,
	// sending oncomplete at the end of every leg, until Stop().
	private static IEnumerator Tween(GameObject target, Hashtable args, Func<Action<float>> begin, int run, float begun)
	{
		Action<float> step = null;
		int leg = 0;
		while (run == generation)
		{
			if (Engine.time >= begun)
			{
				step = step ?? begin();
				float t = Math.Min(1f, (Engine.time - begun) / Get(args, "time"));
				step(leg % 2 == 0 ? t : 1 - t);
				if (t >= 1)
				{
					if (args["oncomplete"] is string oncomplete)
					{
						(args["oncompletetarget"] as GameObject ?? target).SendMessage(oncomplete);
					}
					if (!"pingpong".Equals(args["looptype"]))
					{
						yield break;
					}
					leg++;
					begun = Engine.time;
				}
			}
			yield return null;
		}
	}

	private static float Get(Hashtable args, string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}
}
