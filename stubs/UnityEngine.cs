// Stand-in for the Unity engine: no renderer and no physics engine, only the members the game's scripts call,
// plus the host's part (Application.scenes, Resources.prefabs, Application.Frame) that registers scenes and prefabs and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2();
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	// A rotation, kept as its Euler angles.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
	}

	public struct Rect { public float x, y, width, height; }
	public struct Ray { public Vector3 origin; }
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Mathf { public static float Round(float f) => (float)Math.Round(f); }

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static int RandomRange(int min, int max) => Range(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// Held in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T none) => prefs.TryGetValue(key, out var v) && v is T t ? t : none;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key) => Get(key, 0);
		public static float GetFloat(string key) => Get(key, 0f);
		public static string GetString(string key) => Get(key, "");
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Screen { public static int width = 1280, height = 720; }
	public static class Input
	{
		public static Vector3 mousePosition;
		public static string buttonDown;
		public static bool GetButtonDown(string button) => button == buttonDown;
	}
	public static class Time { public static float time, deltaTime = 0.05f; }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string next;

		public static void LoadLevel(string name) => next = name;

		// One frame: the level asked for in the last frame replaces the scene, then Start, Update, Invoke and coroutines, LateUpdate, Destroy.
		public static void Frame()
		{
			if (next != null)
			{
				GameObject.scene.Clear();
				loadedLevelName = next;
				next = null;
				scenes.GetValueOrDefault(loadedLevelName)?.Invoke();
			}
			Time.time += Time.deltaTime;
			var live = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (var b in live.Where(b => !b.started)) { b.started = true; b.Message("Start"); }
			foreach (var b in live) b.Message("Update");
			foreach (var b in live) b.Tick();
			foreach (var b in live) b.Message("LateUpdate");
			Object.Flush();
		}
	}

	public class Object
	{
		static List<GameObject> doomed = new List<GameObject>();
		public virtual string name { get; set; }

		/// <summary>
		/// Only a GameObject can be destroyed in this stub. A component passed here fails the cast
		/// and throws, unlike Unity, which removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => doomed.Add((GameObject)obj);
		internal static void Flush()
		{
			foreach (var g in doomed)
			{
				g.transform.parent?.children.Remove(g.transform);
				GameObject.scene.RemoveAll(o => o.Under(g));
			}
			doomed.Clear();
		}

		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

		// Copies the object with its children and components, named as a clone; fields that point into the original point into the copy.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy((GameObject)(Object)original, map);
			copy.name += "(Clone)";
			foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var v = f.GetValue(from);
						f.SetValue(to, v is Object o && map.ContainsKey(o) ? map[o] : v);
					}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var b in map.Values.OfType<MonoBehaviour>()) b.Message("Awake");
			return (T)(Object)copy;
		}

		static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
		{
			var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localEulerAngles = g.transform.localEulerAngles;
			map[g] = c;
			map[g.transform] = c.transform;
			foreach (var k in g.components) map[k] = c.Add(k.GetType());
			foreach (var child in g.transform.children) Copy(child.gameObject, map).transform.SetParent(c.transform, false);
			return c;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool active = true;
		public string tag;
		public int layer;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Under(GameObject g)
		{
			for (var t = transform; t != null; t = t.parent) if (t == g.transform) return true;
			return false;
		}

		internal Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Add(typeof(T));
			(c as MonoBehaviour)?.Message("Awake");
			return c;
		}
		/// <summary>
		/// The component list never holds the Transform, so asking for a Transform gives null in
		/// this stub, unlike Unity, which returns the object's transform.
		/// </summary>
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// A message that no script can receive is dropped silently in this stub, unlike Unity's
		/// default, which logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Message(methodName, value);
		}

		/// <summary>
		/// A tag that no object carries gives null here. Unity throws for a tag that is not
		/// defined, and this stub keeps no list of defined tags.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => FindObjectsOfType<GameObject>().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	// World position and angles are the parent's plus the local ones; angles are kept in [0, 360).
	public class Transform : Component
	{
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles;

		/// <summary>
		/// The parent's angles never turn the child's offset here, unlike Unity, where the local
		/// position is rotated and scaled by the parent.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
		public Vector3 eulerAngles
		{
			get => Wrap(parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles);
			set => localEulerAngles = Wrap(parent == null ? value : value - parent.eulerAngles);
		}
		public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Rotate(Vector3 eulers) => localEulerAngles = Wrap(localEulerAngles + eulers);

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var (pos, angles) = (position, eulerAngles);
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays) (position, eulerAngles) = (pos, angles);
		}
		/// <summary>
		/// A root transform has no parent, so this throws in this stub, unlike Unity, which
		/// reorders root objects within the scene.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			parent.children.Remove(this);
			parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
		}

		static float Wrap(float a) => (a % 360 + 360) % 360;
		static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		List<(string method, float at, float rate)> invokes = new List<(string, float, float)>();
		List<(IEnumerator routine, float at)> routines = new List<(IEnumerator, float)>();

		// Calls a method of the script by name, private ones too, when it has one.
		internal void Message(string method, object value = null)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, 0));
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
		public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal void Tick()
		{
			foreach (var i in invokes.Where(i => i.at <= Time.time + 0.001f).ToList())
			{
				invokes.Remove(i);
				if (i.rate > 0) invokes.Add((i.method, i.at + i.rate, i.rate));
				Message(i.method);
			}
			foreach (var r in routines.Where(r => r.at <= Time.time + 0.001f).ToList())
			{
				routines.Remove(r);
				StartCoroutine(r.routine);
			}
		}
	}

	public class Camera : Component
	{
		public Rect rect = new Rect { width = 1, height = 1 };
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
		// An orthographic camera ten units high.
		public Ray ScreenPointToRay(Vector3 pos) =>
			new Ray { origin = transform.position + (pos - new Vector3(Screen.width, Screen.height, 0) / 2) * (10f / Screen.height) };
	}

	public class Sprite : Object { }
	public class SpriteRenderer : Component { public Sprite sprite; }
	public class Collider2D : Component { public Vector2 size = new Vector2(1, 1); }
	public class BoxCollider2D : Collider2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	/// <summary>
	/// Raycast ignores direction and distance and tests only the origin point against unrotated
	/// boxes, unlike Unity, which casts along the direction up to the distance.
	/// </summary>
	public static class Physics2D
	{
		// The first collider whose box holds the point, on a layer of the mask.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => new RaycastHit2D
		{
			collider = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0
				&& Math.Abs(origin.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs(origin.y - c.transform.position.y) <= c.size.y / 2)
		};
	}

	public static class Resources
	{
		public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Object Load(string path) => prefabs.GetValueOrDefault(path);
		public static T Load<T>(string path) where T : Object => (T)Load(path);
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text = ""; }
	public class InputField : Component { public string text = ""; }
	public class Dropdown : Component { public int value; public Text captionText; }
	public class Slider : Component { public float value; }
	public class Button : Component { }
	public class Image : Component { public Sprite sprite; public bool preserveAspect; }
}

namespace UnityEngine.EventSystems
{
	public class EventTrigger : Component { }
	public class PointerEventData { public Vector2 position; }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
