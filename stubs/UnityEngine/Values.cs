// Stand-in for the Unity engine's values and plain components, not the engine: vectors, colliders,
// bodies, camera and sound hold what the scripts set; nothing is simulated, drawn or played.
namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	// Holds Euler angles: the game turns things about z only.
	public struct Quaternion {
		internal Vector3 euler;

		internal Quaternion(Vector3 euler) {
			this.euler = euler;
		}

		public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static int FloorToInt(float f) => (int)System.Math.Floor(f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		// The maximum is excluded.
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public class Sprite : Object {}

	public class PhysicsMaterial2D : Object {}

	public class Collider : Component {}

	// Raycasts hit its box of this size around the object's world position.
	public class BoxCollider : Collider {
		public Vector3 size;
	}

	public class Collider2D : Component {
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
	}

	public class BoxCollider2D : Collider2D {}

	public class CircleCollider2D : Collider2D {}

	public class Collision2D {
		public Transform transform { get; }

		public Collision2D(Transform other) {
			transform = other;
		}
	}

	public enum RigidbodyConstraints2D { None, FreezeAll }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1, mass = 1;
		public RigidbodyConstraints2D constraints;
	}

	public class AudioSource : Component {
		/// <summary>
		/// Writes "sound: " and the object's name instead of playing; the tests look for these
		/// lines.
		/// </summary>
		public void Play() {
			Debug.Log("sound: " + name);
		}
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	// A screen point is a world point here.
	public class Camera : Component {
		public static Camera main => Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray { origin = position };
		}
	}

	public static class Physics {
		/// <summary>
		/// Only the ray's origin is used: maxDistance is ignored, boxes are tested in x and y
		/// alone, and the first hit in scene order is returned, where Unity casts along the ray and
		/// gives the nearest hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			foreach(GameObject o in Engine.objects) {
				BoxCollider box = o.GetComponent<BoxCollider>();
				if(box == null || !o.activeInHierarchy) continue;
				Vector3 centre = o.transform.position, extent = Vector3.Scale(box.size, o.transform.lossyScale);
				if(System.Math.Abs(ray.origin.x - centre.x) * 2 <= extent.x && System.Math.Abs(ray.origin.y - centre.y) * 2 <= extent.y) {
					hit = new RaycastHit { collider = box };
					return true;
				}
			}
			hit = new RaycastHit();
			return false;
		}
	}
}
