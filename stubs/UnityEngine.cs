// Stand-in for the Unity 4 engine, not the engine: the members that src/ calls, plus host hooks marked (host)
// for the example and tests. No gravity, no collision solving, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var copy = source.Copy (null);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return original is GameObject ? copy : copy.components [source.components.IndexOf ((Component)original)];
		}
		/// <summary>
		/// Only a GameObject can be destroyed here, and a component throws on the cast. Unity's
		/// Destroy removes just the component when given one.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) => Engine.destroys.Add (((GameObject)obj, Engine.now + t));
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		/// <summary>
		/// Any string can be set as a tag here, unlike Unity, which throws for a tag not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
			Engine.scene.Add (this);
		}
		/// <summary>
		/// Inactive objects are found too, unlike Unity, whose GameObject.Find returns only active
		/// ones.
		/// </summary>
		public static GameObject Find (string name) => Engine.scene.Find (g => g.name == name);
		public void SetActive (bool value) => activeSelf = value;
		public Transform transform => (Transform)components [0];
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D> ();
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}
		// Calls the method, public or private, on every component, enabled or not.
		public void SendMessage (string methodName, object value = null) {
			// When no component has the method, nothing is reported, unlike Unity, which by
			// default logs an error when a message has no receiver.
			foreach (var component in components.ToList ())
				Engine.Call (component, methodName, value);
		}
		internal GameObject Copy (Transform parent) {
			var copy = new GameObject (name) { tag = tag, layer = layer, activeSelf = activeSelf };
			copy.components = components.Select (c => c.CloneTo (copy)).ToList ();
			copy.transform.children = new List<Transform> ();
			copy.transform.parent = parent;
			foreach (Transform child in transform)
				child.gameObject.Copy (copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody2D rigidbody2D => gameObject.rigidbody2D;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => GetComponent<Renderer> ();
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		public void SendMessage (string methodName, object value = null) => gameObject.SendMessage (methodName, value);
		internal Component CloneTo (GameObject owner) {
			var copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			if (copy is MonoBehaviour script) script.started = false;
			return copy;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		// Runs the coroutine at once up to its first yield.
		public void StartCoroutine (IEnumerator routine) => Engine.Resume (this, routine);
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation;

		public Transform parent {
			get => parentTransform;
			set {
				// localPosition is kept, so the world position shifts with the new parent. Unity's
				// parent setter keeps the world position instead.
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}
		// World position: the parent's position plus localPosition times the parent's localScale.
		public Vector3 position {
			// Rotation is ignored, unlike Unity, where the parent's rotation also turns the
			// offset.
			get => parent == null ? localPosition : parent.position + Scale (localPosition, parent.localScale, false);
			set => localPosition = parent == null ? value : Scale (value - parent.position, parent.localScale, true);
		}
		static Vector3 Scale (Vector3 v, Vector3 s, bool divide) =>
			divide ? new Vector3 (v.x / s.x, v.y / s.y, v.z / s.z) : new Vector3 (v.x * s.x, v.y * s.y, v.z * s.z);
		public void Translate (float x, float y, float z) => position += new Vector3 (x, y, z);
		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero => new Vector3 ();
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static Vector3 Normalize (Vector3 v) {
			float length = (float)Math.Sqrt (v.x * v.x + v.y * v.y + v.z * v.z);
			return length > 0 ? v * (1 / length) : zero;
		}
	}

	public struct Quaternion { }

	public class Sprite : Object { }

	public class Material {
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		public void SetTextureOffset (string propertyName, Vector2 offset) => offsets [propertyName] = offset;
		public Vector2 GetTextureOffset (string propertyName) => offsets.GetValueOrDefault (propertyName);
	}

	public class Renderer : Component {
		public Material material = new Material ();
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	// Mass 1: a force adds force times Unity's fixed step (0.02) to the velocity.
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		public void AddForce (Vector2 force) => velocity += force * 0.02f;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public void AddForce (Vector3 force) => velocity += force * 0.02f;
	}

	public class Collider2D : Behaviour { }
	public class CircleCollider2D : Collider2D { }
	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }
	public class CharacterController : Collider { }

	public static class Physics2D {
		// Tests the segment against the boxes, centred on the position and sized by localScale, of colliders.
		public static bool Linecast (Vector2 start, Vector2 end, int layerMask) =>
			Engine.scene.Any (g => g.activeSelf && (layerMask & 1 << g.layer) != 0
				&& g.components.OfType<Collider2D> ().Any (c => c.enabled && Crosses (start, end, g.transform)));
		static bool Crosses (Vector2 start, Vector2 end, Transform box) {
			float enter = 0, leave = 1;
			Vector3 centre = box.position, size = box.localScale;
			float[] from = { start.x, start.y }, to = { end.x, end.y }, mid = { centre.x, centre.y }, half = { Math.Abs (size.x) / 2, Math.Abs (size.y) / 2 };
			for (int i = 0; i < 2; i++) {
				float d = to [i] - from [i], low = mid [i] - half [i], high = mid [i] + half [i];
				if (d == 0 && (from [i] < low || from [i] > high)) return false;
				if (d == 0) continue;
				enter = Math.Max (enter, Math.Min ((low - from [i]) / d, (high - from [i]) / d));
				leave = Math.Min (leave, Math.Max ((low - from [i]) / d, (high - from [i]) / d));
			}
			return enter <= leave;
		}
	}

	public static class LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> ();
		// User layers start after the engine's own 0 to 7.
		public static int NameToLayer (string layerName) => layers.TryGetValue (layerName, out int layer) ? layer : layers [layerName] = 8 + layers.Count;
	}

	public static class Time {
		public static float time => (float)Engine.now;
		public static float deltaTime => (float)(Engine.frameTime * Engine.ticks);
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public enum RuntimePlatform { WindowsEditor, Android }

	public static class Application {
		public static int loadedLevel;
		public static bool hasQuit; // (host) read by the host after Quit
		public static RuntimePlatform platform; // (host) set by the host
		// The scene is emptied; the host builds the next one.
		public static void LoadLevel (int index) {
			loadedLevel = index;
			Engine.scene.Clear ();
			Engine.coroutines.Clear ();
			Engine.destroys.Clear ();
		}
		public static void Quit () => hasQuit = true;
	}

	public enum KeyCode { Escape, LeftArrow, RightArrow }

	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode> (); // (host) the keys held down
		public static bool GetKey (KeyCode key) => held.Contains (key);
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for the run, unlike Unity, which saves them to disk.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key) => ints.GetValueOrDefault (key);
		public static void SetInt (string key, int value) => ints [key] = value;
	}

	public static class Engine {
		internal const double frameTime = 0.02;
		static int frames;
		internal static int ticks = 1;
		internal static double now => frames * frameTime;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<(MonoBehaviour owner, IEnumerator routine, double due)> coroutines = new ();
		internal static List<(GameObject gameObject, double due)> destroys = new ();

		// (host) One frame, ticks frame times after the last (more is a hitch): Start, Update, due coroutines,
		// movement by velocity, due Destroys, then the clock.
		public static void Frame (int ticks = 1) {
			frames += ticks - 1;
			Engine.ticks = ticks;
			var scripts = scene.Where (g => g.activeSelf).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (s => s.enabled).ToList ();
			foreach (var script in scripts.Where (s => !s.started).ToList ()) {
				script.started = true;
				Call (script, "Start", null);
			}
			foreach (var script in scripts)
				Call (script, "Update", null);
			foreach (var due in coroutines.Where (r => r.due <= now).ToList ()) {
				coroutines.Remove (due);
				Resume (due.owner, due.routine);
			}
			foreach (var g in scene) {
				if (g.rigidbody2D != null) g.transform.position += (Vector3)g.rigidbody2D.velocity * Time.deltaTime;
				if (g.rigidbody != null) g.transform.position += g.rigidbody.velocity * Time.deltaTime;
			}
			foreach (var due in destroys.Where (d => d.due <= now).ToList ()) {
				destroys.Remove (due);
				Remove (due.gameObject);
			}
			frames++;
		}
		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ())
				coroutines.Add ((owner, routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
		internal static void Call (object target, string methodName, object value) {
			var method = target.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new [] { value }, null);
		}
		// Takes the object and its children out of the scene; their scripts and coroutines stop.
		static void Remove (GameObject gameObject) {
			foreach (Transform child in gameObject.transform)
				Remove (child.gameObject);
			gameObject.transform.parent = null;
			scene.Remove (gameObject);
			coroutines.RemoveAll (r => r.owner.gameObject == gameObject);
		}
	}
}
