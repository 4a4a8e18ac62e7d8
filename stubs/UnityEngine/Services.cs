// Stand-in for the game engine (UnityEngine): prefs, resources, the app, the screen, input and
// web requests. Only the members that the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Values kept in the file PLAYERPREFS_FILE names (playerprefs.txt in the working folder when
	/// unset): read at first use, written on Save and at quit. A value is a line as RelayLine makes
	/// one: i (an integer) or s, the key, the value.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = RelayLine.Split(line);
							if (parts.Length == 3)
							{
								values[parts[1]] = parts[0] == "i" ? (object)int.Parse(parts[2]) : parts[2];
							}
						}
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				text.Append(RelayLine.Make(new string[] { pair.Value is int ? "i" : "s", pair.Key, pair.Value.ToString() })).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}
	}

	/// <summary>
	/// An asset the scene registered, else a file under Resources/ beside the program (text as a
	/// TextAsset), else a blank placeholder named after the path: the art and sounds are missing.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Registers an asset (a prefab): it leaves the scene and is loaded by that path.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject)
			{
				Engine.roots.Remove((GameObject)asset);
			}
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (!assets.TryGetValue(path, out asset))
			{
				asset = type == typeof(AudioClip) ? new AudioClip() : LoadFile(path);
				asset.name = path;
				assets[path] = asset;
			}
			return asset;
		}

		private static Object LoadFile(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file))
			{
				return new TextAsset { text = File.ReadAllText(file) };
			}
			return new Texture(path);
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
	}

	/// <summary>
	/// The pointer and the touches, set by the host before it runs a frame.
	/// </summary>
	public static class Input
	{
		private static bool pressed;
		private static bool wasPressed;
		private static Vector3 pointer;
		private static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition
		{
			get { return pointer; }
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pressed && !wasPressed;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pressed;
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static void SetMouse(bool isPressed, Vector3 position)
		{
			pressed = isPressed;
			pointer = position;
		}

		public static void SetTouches(params Touch[] newTouches)
		{
			touches = newTouches;
		}

		internal static void EndFrame()
		{
			wasPressed = pressed;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	/// <summary>
	/// No colliders: a ray hits the object the host put under the pointer, 10 units away.
	/// </summary>
	public static class Physics
	{
		public static GameObject objectUnderPointer;

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (objectUnderPointer == null || !objectUnderPointer.activeInHierarchy || distance < 10f)
			{
				return false;
			}
			hit.transform = objectUnderPointer.transform;
			hit.distance = 10f;
			return true;
		}
	}

	/// <summary>
	/// A web request: file:// is read at once, http:// in the background. A picture is not
	/// decoded: its texture is a placeholder named after the URL.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly string url;
		private Task<byte[]> request;
		private byte[] bytes;
		private string failure;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
				}
				else
				{
					request = client.GetByteArrayAsync(uri);
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public bool isDone
		{
			get { return request == null || request.IsCompleted; }
		}

		public string error
		{
			get
			{
				if (request != null && request.IsCompleted && bytes == null && failure == null)
				{
					if (request.IsFaulted)
					{
						failure = request.Exception.InnerException.Message;
					}
					else
					{
						bytes = request.Result;
					}
				}
				return failure;
			}
		}

		public string text
		{
			get { return error == null && bytes != null ? Encoding.UTF8.GetString(bytes) : string.Empty; }
		}

		public Texture texture
		{
			get { return error == null && bytes != null ? new Texture(url) : null; }
		}
	}
}
