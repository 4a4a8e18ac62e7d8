// Stand-in for the iTween library: RotateBy spins an object about z until Stop, advanced by the
// engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
	private static readonly Dictionary<GameObject, float> spins = new Dictionary<GameObject, float>();
	private static bool ticking;

	public static System.Collections.Hashtable Hash(params object[] args)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// "z" turns a full circle each "time" seconds, looping.
	/// </summary>
	public static void RotateBy(GameObject target, System.Collections.Hashtable args)
	{
		float turns = Convert.ToSingle(args["z"]);
		float time = Convert.ToSingle(args["time"]);
		spins[target] = turns * 360f / time;
		if (!ticking)
		{
			ticking = true;
			Engine.Ticked += Spin;
		}
	}

	public static void Stop(GameObject target)
	{
		spins.Remove(target);
	}

	private static void Spin()
	{
		foreach (KeyValuePair<GameObject, float> spin in new List<KeyValuePair<GameObject, float>>(spins))
		{
			Transform t = spin.Key.transform;
			t.rotation = Quaternion.AngleAxis(t.rotation.zAngle + spin.Value * Time.deltaTime, Vector3.forward);
		}
	}
}
