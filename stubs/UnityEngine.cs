// Stand-in for the Unity engine: only the members that the game and the example call, with no
// renderer and no physics simulation. The example (example/) drives its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x}, {y})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.x / f, v.y / f, v.z / f);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Color {
		public float r, g, b, a;
		public static Color magenta => new Color { r = 1, b = 1, a = 1 };
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public enum KeyCode { Space, UpArrow }

	public struct LayerMask {
		public static List<string> layers = new List<string> { "Default" };
		public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmo {color} {from} {to}");
	}

	public static class Input {
		public static float horizontal;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		/// <summary>
		/// An axis other than "Horizontal" gives 0 here, unlike Unity, which throws for an axis
		/// that is not set up; the set value also comes back with no smoothing.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for the process, unlike Unity, which saves PlayerPrefs to
		/// disk.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public static class Application {
		public static event Action quitting;

		public static void LoadLevel(string name) {
			Console.WriteLine("LoadLevel " + name);
			GameObject.live.Clear();
		}

		public static void Quit() => quitting?.Invoke();
	}

	public static class Physics2D {
		// True when the segment crosses the box (its scale round its position) of a live object on a layer of the mask.
		public static bool Linecast(Vector3 a, Vector3 b, int layerMask) => GameObject.live.Any(o => {
			Vector3 c = o.transform.position, h = o.transform.localScale / 2;
			float nx = a.y - b.y, ny = b.x - a.x;
			return (layerMask & 1 << o.layer) != 0 && Math.Max(a.x, b.x) >= c.x - h.x && Math.Min(a.x, b.x) <= c.x + h.x
				&& Math.Max(a.y, b.y) >= c.y - h.y && Math.Min(a.y, b.y) <= c.y + h.y
				&& Math.Abs(nx * (c.x - a.x) + ny * (c.y - a.y)) <= Math.Abs(nx) * h.x + Math.Abs(ny) * h.y;
		});
	}

	public class AudioClip {
		public string name;
	}

	public class AudioSource {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("Play " + clip.name);
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform {
		public Vector3 position, localScale = new Vector3(1, 1, 1);
	}

	public class GameObject {
		public static List<GameObject> live = new List<GameObject>();
		public string name, tag = "Untagged";
		public int layer;
		public Transform transform = new Transform();
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			live.Add(this);
		}

		/// <summary>
		/// Unlike Unity, adding a script here runs none of its Awake or OnEnable.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => live.Find(o => o.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => live.Find(o => o.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => live.FindAll(o => o.tag == tag).ToArray();

		// Calls the method of that name, private ones too, on each script of this object.
		public void SendMessage(string methodName, object value = null) {
			foreach (var script in components.OfType<MonoBehaviour>())
				script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?.Invoke(script, value == null ? null : new[] { value });
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// The object leaves GameObject.live at once, unlike Unity, which destroys it after the
		/// current frame's update.
		/// </summary>
		public static void Destroy(GameObject obj) => GameObject.live.Remove(obj);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;

		// One 0.02 s step of the force on a mass of 1.
		public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
	}

	public class Animator : Component {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class Collider2D : Component {}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component {
		static float time;
		static List<(float due, IEnumerator routine, MonoBehaviour script)> waiting = new List<(float, IEnumerator, MonoBehaviour)>();

		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext())
				waiting.Add((time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine, this));
		}

		// The end of a frame: time moves on, and the coroutines that are due go on but for those of destroyed objects.
		public static void Frame(float seconds) {
			time += seconds;
			foreach (var wait in waiting.ToArray())
				if (wait.due <= time + 0.001f && waiting.Remove(wait) && GameObject.live.Contains(wait.script.gameObject))
					wait.script.StartCoroutine(wait.routine);
		}
	}
}
