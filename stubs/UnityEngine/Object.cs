// Stand-in for the game engine (UnityEngine): objects, components and scripts. Only the members
// that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Clones a game object with its children: name + "(Clone)", tag, new components of the
		/// same types. The clone is a new active root of the scene.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			// Only game objects are cloned in this stub. A component or any other object fails
			// this cast and throws, whereas Unity's Instantiate also clones components and assets.
			GameObject source = (GameObject)original;
			bool wasLoading = Engine.loading;
			Engine.loading = true;
			GameObject clone;
			try
			{
				clone = Clone(source, null);
				clone.name = source.name + "(Clone)";
			}
			finally
			{
				Engine.loading = wasLoading;
			}
			if (!Engine.loading)
			{
				clone.NotifyTree(true);
			}
			return clone;
		}

		private static GameObject Clone(GameObject source, Transform parent)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.activeSelf = source.activeSelf;
			clone.transform.parent = parent;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localScale = source.transform.localScale;
			clone.transform.rotation = source.transform.rotation;
			foreach (Component component in source.components)
			{
				if (!(component is Transform))
				{
					// The new component gets default field values, unlike Unity, which copies the
					// source's serialized fields into the clone. The source's renderer and
					// material are not carried over either.
					clone.AddComponent(component.GetType());
				}
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, clone.transform);
			}
			return clone;
		}

		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			Component component = obj as Component;
			// Destruction is immediate in this stub: OnDisable runs and the whole tree is marked
			// destroyed now, and no OnDestroy is ever called. Unity delays destruction to the end
			// of the frame and calls OnDestroy.
			if (gameObject != null && !gameObject.destroyed)
			{
				gameObject.NotifyTree(false);
				gameObject.transform.Detach();
				List<GameObject> tree = new List<GameObject>();
				gameObject.CollectTree(tree);
				foreach (GameObject node in tree)
				{
					node.destroyed = true;
					foreach (Component c in node.components)
					{
						c.destroyed = true;
					}
				}
			}
			else if (component != null && !(component is Transform))
			{
				// A destroyed component is only removed and marked. Unlike Unity, it gets neither
				// OnDisable nor OnDestroy.
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			}
		}

		/// <summary>
		/// Gives the bare name, unlike Unity, which appends the type in parentheses.
		/// </summary>
		public override string ToString()
		{
			return name;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool activeSelf = true;
		internal readonly List<Component> components = new List<Component>();
		private Renderer rendererValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.roots.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public Renderer renderer
		{
			get
			{
				// Every object gets a renderer on first use in this stub. Unity's renderer
				// property is null on an object with no Renderer component.
				if (rendererValue == null)
				{
					rendererValue = new Renderer();
				}
				return rendererValue;
			}
		}

		/// <summary>
		/// The object's own active state (its parents may still hide it).
		/// </summary>
		public bool active
		{
			get { return activeSelf; }
			set { ChangeActivity(() => activeSelf = value); }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelf || destroyed)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null ? Engine.roots.Contains(this) : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeActivity(() =>
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(tree);
				foreach (GameObject node in tree)
				{
					node.activeSelf = state;
				}
			});
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject obj in Engine.AllObjects())
			{
				if (obj.name == name && obj.activeInHierarchy)
				{
					return obj;
				}
			}
			return null;
		}

		#region components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (!Engine.loading && activeInHierarchy)
			{
				component.NotifyActivated();
			}
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		/// <summary>
		/// By the name of the component's type, as scripts look one up by a string.
		/// </summary>
		public Component GetComponent(string type)
		{
			foreach (Component component in components)
			{
				if (component.GetType().Name == type)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			List<T> result = new List<T>();
			foreach (GameObject node in tree)
			{
				if (node.activeInHierarchy)
				{
					foreach (Component component in node.components)
					{
						if (component is T)
						{
							result.Add((T)component);
						}
					}
				}
			}
			return result.ToArray();
		}
		#endregion

		/// <summary>
		/// Calls the method of that name on every component of this object, private ones too,
		/// passing the value when the method takes a parameter.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				received |= Engine.Call(component, methodName, value);
			}
			if (!received)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		#region life cycle
		internal void CollectTree(List<GameObject> result)
		{
			result.Add(this);
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.CollectTree(result);
			}
		}

		/// <summary>
		/// Applies a change to the hierarchy, then wakes and enables what became active and
		/// disables what became inactive.
		/// </summary>
		internal void ChangeActivity(Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			bool[] before = tree.ConvertAll(node => node.activeInHierarchy).ToArray();
			change();
			if (Engine.loading)
			{
				return;
			}
			for (int i = 0; i < tree.Count; i++)
			{
				bool after = tree[i].activeInHierarchy;
				if (!before[i] && after)
				{
					tree[i].NotifyActivated();
				}
				else if (before[i] && !after)
				{
					tree[i].NotifyDeactivated();
				}
			}
		}

		internal void NotifyTree(bool activated)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			foreach (GameObject node in tree)
			{
				if (activated && node.activeInHierarchy)
				{
					node.NotifyActivated();
				}
				else if (!activated)
				{
					node.NotifyDeactivated();
				}
			}
		}

		internal void NotifyActivated()
		{
			foreach (Component component in components.ToArray())
			{
				if (activeInHierarchy)
				{
					component.NotifyActivated();
				}
			}
		}

		internal void NotifyDeactivated()
		{
			foreach (Component component in components.ToArray())
			{
				component.NotifyDeactivated();
			}
			Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
		}
		#endregion
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObject.SendMessage(methodName, value);
		}

		internal virtual void NotifyActivated()
		{
		}

		internal virtual void NotifyDeactivated()
		{
		}
	}

	/// <summary>
	/// Position, scale, turn, parent and children. Positions carry no parent offsets, so position
	/// and localPosition are the same value.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentValue;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (value == parentValue)
				{
					return;
				}
				gameObject.ChangeActivity(() =>
				{
					Detach();
					parentValue = value;
					if (value != null)
					{
						value.children.Add(this);
					}
					else
					{
						Engine.roots.Add(gameObject);
					}
				});
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// A child by name, or by a path of names joined with '/'.
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.Find(child => child.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		internal void Detach()
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue = null;
			}
			else
			{
				Engine.roots.Remove(gameObject);
			}
		}
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;
		internal bool awoken;
		internal bool enableNotified;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				if (!Engine.loading && gameObject.activeInHierarchy)
				{
					if (value)
					{
						NotifyActivated();
					}
					else
					{
						NotifyDeactivated();
					}
				}
			}
		}

		internal override void NotifyActivated()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.Call(this, "Awake");
			}
			if (enabledValue && !enableNotified && gameObject.activeInHierarchy)
			{
				enableNotified = true;
				Engine.Call(this, "OnEnable");
			}
		}

		internal override void NotifyDeactivated()
		{
			if (enableNotified)
			{
				enableNotified = false;
				Engine.Call(this, "OnDisable");
			}
		}

		internal bool IsRunning()
		{
			return !destroyed && enabledValue && gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// A script: life cycle methods found by name, coroutines and invokes.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				coroutine.done = true;
				return coroutine;
			}
			coroutine.Step();
			if (!coroutine.done)
			{
				Engine.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		/// <summary>
		/// Runs the named method as a coroutine, passing the value only when the method takes a
		/// parameter; a method that returns no IEnumerator is not started.
		/// </summary>
		public void StartCoroutine(string methodName, object value = null)
		{
			System.Reflection.MethodInfo method = Engine.FindMethod(GetType(), methodName, value != null);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
				return;
			}
			Engine.Call(this, methodName, value);
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(c => c.owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new InvokeRecord { owner = this, method = methodName, time = Time.time + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new InvokeRecord { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.invokes.Exists(r => r.owner == this && r.method == methodName);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(r => r.owner == this && r.method == methodName);
		}
	}

	public class Renderer
	{
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	/// <summary>
	/// Art is not loaded: a texture is a blank placeholder known by its name.
	/// </summary>
	public class Texture : Object
	{
		public Texture(string name)
		{
			this.name = name;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>
	/// A blank sound known by its name.
	/// </summary>
	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Records what plays: the looping clip until it is stopped, and the last one-shot sound.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public AudioClip lastOneShot;
		private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			// isPlaying stays true until Stop in this stub. In Unity it turns false once a clip
			// that does not loop has finished.
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			lastOneShot = oneShot;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's default orthographic size is 5; this stub starts at 480.
		/// </summary>
		public float orthographicSize = 480f;

		/// <summary>
		/// The enabled camera of the active object tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject obj in Engine.AllObjects())
				{
					Camera camera = obj.GetComponent<Camera>();
					if (camera != null && camera.enabled && obj.tag == "MainCamera" && obj.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// An orthographic camera: the screen's height spans twice orthographicSize world units.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 camera = transform.position;
			Vector3 origin = new Vector3(
				camera.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				camera.y + (position.y - Screen.height / 2f) * unitsPerPixel,
				camera.z);
			// The camera's turn is ignored and the ray always points along +z, unlike Unity, which
			// follows the camera's orientation.
			return new Ray(origin, Vector3.forward);
		}
	}
}
