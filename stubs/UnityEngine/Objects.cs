// Stand-in for the Unity engine (UnityEngine), not the engine: the objects, components and
// transforms that the game's scripts use. Nothing is drawn and there is no physics.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Imitates the engine's objects, components and transforms for the game's scripts; unlike
	/// Unity, Instantiate and Destroy take only a GameObject, so a component or asset throws
	/// InvalidCastException.
	/// </summary>
	public class Object {
		public virtual string name { get; set; }
		internal virtual bool dead => false;

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.dead, bNull = b is null || b.dead;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj) {
			Engine.Destroy((GameObject)obj);
		}
	}

	public class MissingReferenceException : System.Exception {
		public MissingReferenceException(string message) : base(message) {}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true, destroyed;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal override bool dead => destroyed;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public bool activeSelf {
			get {
				if(destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed");
				return active;
			}
		}

		/// <summary>
		/// Only this object's scripts get OnEnable or OnDisable here; Unity also calls them on the
		/// active scripts of its children.
		/// </summary>
		public void SetActive(bool value) {
			if(active != value) {
				active = value;
				foreach(MonoBehaviour b in components.FindAll(c => c is MonoBehaviour && ((MonoBehaviour)c).awoken)) {
					Engine.Call(b, value ? "OnEnable" : "OnDisable", null);
				}
			}
		}

		public T GetComponent<T>() {
			foreach(Component c in components) {
				if(c is T found) return found;
			}
			return default(T);
		}

		/// <summary>
		/// Awake is not called on adding here, while Unity calls it at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Sends a message by name to every script of this object.
		public void SendMessage(string methodName, object value) {
			foreach(Component c in components.ToArray()) {
				Engine.Call(c, methodName, value);
			}
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		internal override bool dead => gameObject.destroyed;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
	}

	public enum Space { World, Self }

	// Positions and scales compose through the parents; rotation is only about z and is not composed.
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal Vector3 euler;
		internal Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return up; }
			set {
				Vector3 world = position;
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);

		public Vector3 position {
			get { return up == null ? localPosition : up.position + Vector3.Scale(up.lossyScale, localPosition); }
			set {
				Vector3 scale = up == null ? Vector3.one : up.lossyScale, offset = up == null ? value : value - up.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public Vector3 eulerAngles {
			get { return euler; }
			set { euler = new Vector3(value.x, value.y, (value.z % 360 + 360) % 360); }
		}

		public Quaternion localRotation {
			get { return new Quaternion(euler); }
			set { eulerAngles = value.euler; }
		}

		/// <summary>
		/// Here this is the same as localRotation; in Unity it is the world rotation.
		/// </summary>
		public Quaternion rotation {
			get { return localRotation; }
			set { localRotation = value; }
		}

		public void Translate(Vector3 translation) {
			position += translation;
		}

		public void Rotate(Vector3 angles, Space relativeTo = Space.Self) {
			eulerAngles += angles;
		}

		public Transform FindChild(string name) {
			return children.Find(c => c.name == name);
		}
	}
}
