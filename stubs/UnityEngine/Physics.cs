// Stand-in for the Unity engine: colliders with bounds, ray and sphere tests against them, rigidbodies and
// the collision data that the host delivers. No physics simulation. Audio is recorded, not played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Every collider here is only an axis-aligned box: spheres and meshes are reduced to bounding
	/// boxes through the transform. Ray and sphere queries test those boxes, not the true shapes
	/// Unity tests.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true, isTrigger;
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.one * -0.5f, Vector3.one * 0.5f); } }
		public Bounds bounds { get { return LocalBounds.Through(transform); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center - size * 0.5f, center + size * 0.5f); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center - Vector3.one * radius, center + Vector3.one * radius); } }
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float angularDrag = 0.05f, mass = 1f;
		public void AddRelativeForce(Vector3 force) { velocity += transform.rotation * force / mass * Time.fixedDeltaTime; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public struct ContactPoint {
		public Vector3 point, normal;
	}

	public class Collision {
		public GameObject gameObject { get; private set; }
		public Collider collider { get { return gameObject.collider; } }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; private set; }
		// Host API: a collision with other at a contact point.
		public Collision(GameObject other, Vector3 point) {
			gameObject = other;
			// Each collision here has one contact whose normal is always up, unlike Unity's
			// computed contacts.
			contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } };
		}
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders(int layerMask) {
			return Player.Live().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
				.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		// The nearest collider whose bounds the ray enters within distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				float near = 0, far = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs(d[i]) < 1e-6f) {
						miss = origin[i] < b.min[i] || origin[i] > b.max[i];
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				// An origin inside a box gives a hit at distance 0 here, whereas Unity does not
				// report a collider that a ray starts inside.
				if (!miss && near < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
			}
			return hitInfo.collider != null;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			return Colliders(layerMask).Any(c => {
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				return (closest - position).magnitude <= radius;
			});
		}
	}

	public class AudioClip : Object {
		public float length { get; private set; }
		// Host API: a placeholder clip (no sound).
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, panLevel = 1f;
		// Host API: the clips played so far, newest last.
		public static List<string> Played = new List<string>();
		public void Play() { Played.Add(clip == null ? "(none)" : clip.name); }
		public void Stop() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Played.Add(clip == null ? "(none)" : clip.name); }
	}
}
