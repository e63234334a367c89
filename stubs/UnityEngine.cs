// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that src
// calls, run by a plain frame loop (Engine) that the start in example/ drives. Nothing is rendered:
// textures are blank, the GUI is recorded as text (UnityGui.cs), physics is boxes and one capsule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: the scene's objects, scene loading and the frame loop.
	/// </summary>
	public static class Engine
	{
		// Builds the named scene's objects; the start registers it.
		public static Action<string> SceneLoader;
		// What the last frame's OnGUI drew, a line an item.
		public static List<string> Drawn = new List<string>();
		// The text of the button to press in the next frame, and the text that its text field returns;
		// a click that pressed nothing stays after the frame.
		public static string Click, Typed;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static HashSet<GameObject> kept = new HashSet<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static string nextLevel;
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<MonoBehaviour> awaking;
		static int frame;

		// Back to the state of a new process.
		public static void Reset()
		{
			objects.ForEach(o => o.destroyed = true);
			objects.Clear();
			kept.Clear();
			routines.Clear();
			started.Clear();
			Drawn = new List<string>();
			Click = Typed = nextLevel = null;
			Time.time = 0;
			Input.held.Clear();
			PlayerPrefs.DeleteAll();
		}

		// A prefab: its components get no messages until it is instantiated.
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		// Destroys the scene's objects but those kept, then builds the level; Awake runs once all is built.
		public static void Load(string level)
		{
			nextLevel = null;
			foreach (GameObject o in objects.Where(o => !kept.Contains(o.transform.root.gameObject)))
			{
				o.destroyed = true;
			}
			CleanUp();
			awaking = new List<MonoBehaviour>();
			SceneLoader(level);
			List<MonoBehaviour> built = awaking;
			awaking = null;
			built.ForEach(b => Call(b, "Awake", null));
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (awaking != null)
			{
				awaking.Add(behaviour);
			}
			else
			{
				Call(behaviour, "Awake", null);
			}
		}

		internal static bool Dead(GameObject o)
		{
			return o.destroyed || (o.transform.parent != null && Dead(o.transform.parent.gameObject));
		}

		internal static IEnumerable<GameObject> Live()
		{
			return objects.Where(o => !Dead(o)).ToList();
		}

		static void CleanUp()
		{
			objects.RemoveAll(Dead);
			routines.RemoveAll(r => Dead(r.owner.gameObject));
		}

		public static void Frame()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.Next();
			List<MonoBehaviour> behaviours = Live().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => started.Add(b)))
			{
				Call(b, "Start", null);
			}
			Send(behaviours, "FixedUpdate");
			Send(behaviours, "Update");
			foreach (Coroutine c in routines.ToList())
			{
				if (c.frame != frame && Time.time >= c.wakeAt && !Dead(c.owner.gameObject) && routines.Contains(c))
				{
					Step(c);
				}
			}
			Send(behaviours, "LateUpdate");
			// A click or typed text is an input event for OnGUI; the repaint after it is what was drawn.
			if (Click != null || Typed != null)
			{
				DrawGUI(behaviours);
			}
			string missed = Click;
			Click = Typed = null;
			DrawGUI(behaviours);
			Click = missed;
			CleanUp();
			if (nextLevel != null)
			{
				Load(nextLevel);
			}
		}

		static void DrawGUI(List<MonoBehaviour> behaviours)
		{
			Drawn = new List<string>();
			foreach (MonoBehaviour b in behaviours.Where(b => !Dead(b.gameObject)))
			{
				GUI.Reset();
				Call(b, "OnGUI", null);
			}
		}

		static void Send(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours.Where(b => !Dead(b.gameObject)))
			{
				Call(b, message, null);
			}
		}

		// Runs a message by name, private ones too; an exception is logged, as the engine does.
		internal static bool Call(object target, string message, object value)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static void Step(Coroutine c)
		{
			c.frame = frame;
			bool more = false;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			if (!more)
			{
				routines.Remove(c);
				return;
			}
			// Any other yielded value, including a nested Coroutine, resumes on the next frame.
			// Unity instead waits for a yielded coroutine to finish.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.wakeAt = Time.time + (wait == null ? 0 : wait.seconds);
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// This stub accepts only GameObjects and copies only the root's components, shallowly,
		/// with no children. Fields that point at the source's own components still point there
		/// afterwards. Unity copies the whole hierarchy and remaps such references to the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component c in source.components)
			{
				clone.Add((Component)c.MemberwiseClone());
			}
			return clone;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.kept.Add((GameObject)target);
		}

		/// <summary>
		/// Destroying a component only sets that component's flag, and Dead checks only game
		/// objects, so the component stays and keeps getting messages. Unity removes the component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.Live().SelectMany(o => o.components.Prepend<Object>(o)).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool inScene;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new Transform { gameObject = this };
			if (inScene)
			{
				Engine.objects.Add(this);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		internal Component Add(Component component)
		{
			foreach (RequireComponent required in component.GetType().GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.type) == null)
				{
					Add((Component)Activator.CreateInstance(required.type));
				}
			}
			component.gameObject = this;
			components.Add(component);
			if (inScene && component is MonoBehaviour)
			{
				Engine.Awake((MonoBehaviour)component);
			}
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.Live().FirstOrDefault(o => o.tag == tag);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToList())
			{
				received |= Engine.Call(c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// A child follows its parent's position, not its rotation.
	/// </summary>
	public class Transform : Component
	{
		/// <summary>
		/// Parent is a plain field here, so setting it keeps localPosition and the object's world
		/// position jumps. Setting parent in Unity keeps the world position.
		/// </summary>
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}
	}

	public class MonoBehaviour : Component
	{
		// Runs to the first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.routines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			Engine.routines.RemoveAll(c => c.owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeLater(methodName, time));
		}

		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeAt;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public static class Application
	{
		// Loads at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.nextLevel = name;
		}

		// Opens nothing: prints the address.
		public static void OpenURL(string url)
		{
			Console.WriteLine("Open URL: " + url);
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt(string key, int value)
		{
			prefs[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			prefs.Remove(key);
		}

		public static void DeleteAll()
		{
			prefs.Clear();
		}
	}

	/// <summary>
	/// A fixed step of game time a frame.
	/// </summary>
	public static class Time
	{
		public static float time;
		public const float deltaTime = 0.02f;
		public const float unscaledDeltaTime = deltaTime;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 480;
		public static bool lockCursor;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static int Max(int a, int b)
		{
			return Math.Max(a, b);
		}

		public static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}

		public static float Clamp(float value, float min, float max)
		{
			return Math.Clamp(value, min, max);
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0, 1);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public enum KeyCode
	{
		None, W, A, S, D, C, Space, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow
	}

	/// <summary>
	/// Fed by the keys that the host holds; the axes are raw.
	/// </summary>
	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Dictionary<string, KeyCode[]> axes = new Dictionary<string, KeyCode[]>
		{
			{ "Horizontal", new[] { KeyCode.D, KeyCode.A } },
			{ "Vertical", new[] { KeyCode.W, KeyCode.S } },
			{ "Horizontal2", new[] { KeyCode.RightArrow, KeyCode.LeftArrow } },
			{ "Vertical2", new[] { KeyCode.UpArrow, KeyCode.DownArrow } },
		};

		internal static void Next()
		{
			down = new HashSet<KeyCode>(held.Except(last));
			last = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// Only "Jump", bound to Space, is known here; any other button name gives false. Unity
		/// throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Jump" && GetKey(KeyCode.Space);
		}

		public static float GetAxis(string axisName)
		{
			KeyCode[] keys = axes[axisName];
			return (GetKey(keys[0]) ? 1 : 0) - (GetKey(keys[1]) ? 1 : 0);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>
	/// Axis-aligned: the object's rotation is not applied.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		// How far the point is from the box; 0 inside it.
		internal float Distance(Vector3 point)
		{
			Vector3 d = point - (transform.position + center);
			Vector3 outside = new Vector3(Math.Max(Math.Abs(d.x) - size.x / 2, 0), Math.Max(Math.Abs(d.y) - size.y / 2, 0), Math.Max(Math.Abs(d.z) - size.z / 2, 0));
			return outside.magnitude;
		}
	}

	/// <summary>
	/// A capsule that moves through boxes; the ground is height 0.
	/// </summary>
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2.0f;
		public float radius = 0.5f;
		public bool isGrounded;
		HashSet<BoxCollider> inside = new HashSet<BoxCollider>();

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			float bottom = p.y + center.y - height * 0.5f;
			isGrounded = bottom <= 0;
			if (isGrounded)
			{
				p.y = height * 0.5f - center.y;
			}
			transform.position = p;

			Vector3 half = Vector3.up * (height * 0.5f - radius);
			Vector3 middle = transform.position + center;
			foreach (BoxCollider box in Physics.Boxes().Where(b => b.isTrigger))
			{
				bool touches = Physics.Overlaps(middle - half, middle + half, radius, box);
				if (touches == inside.Contains(box))
				{
					continue;
				}
				string message = touches ? "OnTriggerEnter" : "OnTriggerExit";
				if (touches)
				{
					inside.Add(box);
				}
				else
				{
					inside.Remove(box);
				}
				box.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage(message, box, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		internal static List<BoxCollider> Boxes()
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().ToList();
		}

		// Whether a capsule between the two sphere centres meets the box, by points along its axis.
		internal static bool Overlaps(Vector3 point1, Vector3 point2, float radius, BoxCollider box)
		{
			return Enumerable.Range(0, 9).Any(i => box.Distance(point1 + (point2 - point1) * (i / 8f)) <= radius);
		}

		// True when the swept capsule meets a box that it did not overlap at the start.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 step = direction.normalized * (maxDistance / 10);
			List<BoxCollider> clear = Boxes().Where(b => !Overlaps(point1, point2, radius, b)).ToList();
			for (int i = 1; i <= 10; i++)
			{
				BoxCollider hit = clear.FirstOrDefault(b => Overlaps(point1 + step * i, point2 + step * i, radius, b));
				if (hit != null)
				{
					hitInfo.collider = hit;
					hitInfo.distance = step.magnitude * i;
					return true;
				}
			}
			return false;
		}
	}

	public struct Vector2
	{
		public float x, y;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3 normalized
		{
			get { return magnitude > 0 ? this / magnitude : zero; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		/// <summary>
		/// This is exact float equality. Unity's == on Vector3 also counts nearly equal vectors as
		/// equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return (x, y, z).GetHashCode(); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Rotates the vector: v + 2w(q x v) + 2q x (q x v).
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
