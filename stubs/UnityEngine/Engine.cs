// Stand-in for the game engine (UnityEngine): the scene, the life cycle of its scripts and the
// frame loop on simulated time. It is not the engine: it does only what the game's scripts and
// the host need, with frames of 1/30 s.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The scene and its frame loop, driven by the host.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>
		/// Raised each frame after Update, the invokes and the coroutines: animations advance here.
		/// </summary>
		public static event Action Ticked;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeRecord> invokes = new List<InvokeRecord>();
		internal static bool loading;
		internal static int frameCount;

		private static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		#region scene
		/// <summary>
		/// Builds a scene as the engine loads one: no script runs while it is built, then every
		/// active object is woken in the order it was made.
		/// </summary>
		public static void LoadScene(Action build)
		{
			loading = true;
			try
			{
				build();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject obj in AllObjects())
			{
				if (obj.activeInHierarchy)
				{
					obj.NotifyActivated();
				}
			}
		}

		/// <summary>
		/// Every object of the scene, active or not, parents before their children.
		/// </summary>
		public static List<GameObject> AllObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				root.CollectTree(result);
			}
			return result;
		}

		/// <summary>
		/// Runs an action on the main thread at the start of the next frame (safe from any thread).
		/// </summary>
		public static void RunOnMainThread(Action action)
		{
			mainThreadQueue.Enqueue(action);
		}
		#endregion

		#region frame loop
		public static void RunFrame()
		{
			frameCount++;
			Time.time = frameCount * FrameTime;
			Time.deltaTime = FrameTime;

			Action action;
			while (mainThreadQueue.TryDequeue(out action))
			{
				Guard(action);
			}

			List<MonoBehaviour> behaviours = ActiveBehaviours();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.started && behaviour.IsRunning())
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.started && behaviour.IsRunning())
				{
					Call(behaviour, "Update");
				}
			}

			foreach (InvokeRecord record in invokes.ToArray())
			{
				if (!invokes.Contains(record))
				{
					continue;
				}
				if (record.owner.destroyed)
				{
					invokes.Remove(record);
				}
				else if (Time.time + 0.0001f >= record.time)
				{
					if (record.rate > 0f)
					{
						record.time += record.rate;
					}
					else
					{
						invokes.Remove(record);
					}
					Call(record.owner, record.method);
				}
			}

			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (!coroutine.done && coroutine.IsReady())
				{
					coroutine.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);

			if (Ticked != null)
			{
				Guard(Ticked);
			}

			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.started && behaviour.IsRunning())
				{
					Call(behaviour, "LateUpdate");
				}
			}
			Input.EndFrame();
		}

		/// <summary>
		/// Runs the frames of that many seconds of simulated time.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// The app goes to the background (true) or comes back (false).
		/// </summary>
		public static void Pause(bool isPaused)
		{
			SendToAll("OnApplicationPause", isPaused);
		}

		/// <summary>
		/// The app quits: every script is told, then the prefs are written.
		/// </summary>
		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		private static void SendToAll(string method, object value)
		{
			foreach (GameObject obj in AllObjects())
			{
				if (obj.activeInHierarchy)
				{
					foreach (Component component in obj.components.ToArray())
					{
						Call(component, method, value);
					}
				}
			}
		}

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject obj in AllObjects())
			{
				if (obj.activeInHierarchy)
				{
					foreach (Component component in obj.components)
					{
						MonoBehaviour behaviour = component as MonoBehaviour;
						if (behaviour != null && behaviour.enabled)
						{
							result.Add(behaviour);
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region messages
		/// <summary>
		/// The method of that name that the object's most derived type declares, private ones too,
		/// taking no parameter or one; null when there is none.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.FullName + "." + name + "/" + withValue;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo other = null;
				foreach (MethodInfo method in t.GetMethods(AnyInstance))
				{
					int count = method.GetParameters().Length;
					if (method.Name != name || count > 1)
					{
						continue;
					}
					if ((count == 1) == withValue)
					{
						found = method;
						break;
					}
					other = other ?? method;
				}
				found = found ?? other;
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>
		/// Calls the named method when the object has one; an exception is printed, as the engine
		/// logs it, and the frame goes on. Returns false when there is no such method.
		/// </summary>
		internal static bool Call(object target, string name, object value = null)
		{
			MethodInfo method = FindMethod(target.GetType(), name, value != null);
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			object result = Guard(() => method.Invoke(target, args));
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour behaviour = target as MonoBehaviour;
			if (routine != null && behaviour != null)
			{
				behaviour.StartCoroutine(routine);
			}
			return true;
		}

		internal static object Guard(Func<object> func)
		{
			try
			{
				return func();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Console.WriteLine("Exception: " + inner.GetType().Name + ": " + inner.Message);
				Console.Error.WriteLine(inner);
				return null;
			}
		}

		internal static void Guard(Action action)
		{
			Guard(() => { action(); return null; });
		}
		#endregion
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	internal class InvokeRecord
	{
		public MonoBehaviour owner;
		public string method;
		public float time;
		public float rate;
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine: stepped each frame once what it waits for has come.
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool done;
		private IEnumerator routine;
		private int yieldFrame;
		private float yieldTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool IsReady()
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				done = true;
				return false;
			}
			object current = routine.Current;
			WaitForSeconds wait = current as WaitForSeconds;
			if (wait != null)
			{
				return Time.time + 0.0001f >= yieldTime + wait.seconds;
			}
			WWW www = current as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			return Engine.frameCount > yieldFrame;
		}

		internal void Step()
		{
			object moved = Engine.Guard(() => routine.MoveNext());
			done = !(moved is bool && (bool)moved);
			yieldFrame = Engine.frameCount;
			yieldTime = Time.time;
		}
	}
}
