// Stand-in for the Unity engine's player loop, not the engine: the scene's objects, the frames that
// call the scripts by name, scene loading, time, input, the application and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	// What the host program drives: it sets the scene loader, runs the frames and keeps prefabs out.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static Action<int> loader;
		public static int level;
		public static bool quit;
		internal static float step;
		static bool inFrame;
		static readonly List<GameObject> doomed = new List<GameObject>();

		public static void Frame(float seconds) {
			step = seconds;
			inFrame = true;
			Begin();
			// Fixed steps follow scaled time, so none run while Time.timeScale is 0.
			foreach(string phase in Time.timeScale > 0 ? new[] { "FixedUpdate", "Update", "LateUpdate" } : new[] { "Update", "LateUpdate" }) {
				foreach(MonoBehaviour b in Live().Where(b => b.started)) {
					Call(b, phase, null);
				}
			}
			Input.Clear();
			inFrame = false;
			doomed.ForEach(Remove);
			doomed.Clear();
			Begin();
		}

		// Start runs before a script's first update and before any message between frames reaches it.
		static void Begin() {
			MonoBehaviour[] fresh;
			do {
				Wake();
				fresh = Live().Where(b => !b.started).ToArray();
				foreach(MonoBehaviour b in fresh) {
					b.started = true;
					Call(b, "Start", null);
				}
			} while(fresh.Length > 0);
		}

		// Awake and OnEnable, once, for every active script that has not had them.
		public static void Wake() {
			for(int i = 0; i < objects.Count; i++) {
				if(!objects[i].activeInHierarchy) continue;
				foreach(MonoBehaviour b in objects[i].components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray()) {
					b.awoken = true;
					Call(b, "Awake", null);
					Call(b, "OnEnable", null);
				}
			}
		}

		static IEnumerable<MonoBehaviour> Live() {
			// A snapshot, checked again as it is walked: a script may destroy or hide others.
			return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray()
				.Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy);
		}

		// Calls a script's method by name; an exception is logged and the frame goes on.
		internal static void Call(Component c, string method, object arg) {
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m == null) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch(TargetInvocationException e) {
				Console.Error.WriteLine(c.GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		// Takes an object and its children out of the scene, as prefabs are.
		public static void Prefab(GameObject go) {
			objects.Remove(go);
			go.transform.children.ForEach(c => Prefab(c.gameObject));
		}

		internal static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			Transform t = copy.transform, from = original.transform;
			t.up = parent;
			parent?.children.Add(t);
			t.localPosition = from.localPosition;
			t.localScale = from.localScale;
			t.euler = from.euler;
			foreach(Component c in original.components.Skip(1)) {
				Component k = c.Copy();
				k.gameObject = copy;
				if(k is MonoBehaviour b) b.awoken = b.started = false;
				copy.components.Add(k);
			}
			from.children.ForEach(c => Copy(c.gameObject, t));
			return copy;
		}

		// Leaves the scene at the end of the frame, or at once outside one.
		internal static void Destroy(GameObject go) {
			if(!inFrame) Remove(go);
			else if(!doomed.Contains(go)) doomed.Add(go);
		}

		static void Remove(GameObject go) {
			if(go.destroyed) return;
			go.transform.children.ToList().ForEach(c => Remove(c.gameObject));
			if(go.activeInHierarchy) go.SetActive(false);
			go.destroyed = true;
			objects.Remove(go);
			go.transform.parent?.children.Remove(go.transform);
		}

		internal static void Load(int index) {
			objects.Where(o => o.transform.parent == null).ToList().ForEach(Remove);
			level = index;
			loader(index);
			Wake();
		}
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime => Engine.step * timeScale;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { None, Escape }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	// Set by the host before a frame and cleared after it.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static KeyCode keyUp;

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButtonDown(int button) => mouseDown;
		public static bool GetMouseButtonUp(int button) => mouseUp;
		public static bool GetKeyUp(KeyCode key) => keyUp == key;

		internal static void Clear() {
			touches = new Touch[0];
			mouseDown = mouseUp = false;
			keyUp = KeyCode.None;
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application {
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "golf");
		// The stand-in plays the phone.
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static void LoadLevel(int index) {
			Engine.Load(index);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("open: " + url);
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}
