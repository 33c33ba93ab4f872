// Stand-in for the Unity engine: cameras (perspective projection), renderers and their bounds and visibility,
// materials, meshes, lights, particles, trails and animations. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Cameras project with plain perspective math from fov, the near plane and the fixed screen
	/// size. Visibility is tested on renderer bounding boxes against the main camera only; the
	/// other classes hold values without drawing, animating or simulating anything.
	/// </summary>
	public class Camera : Behaviour {
		public float fov = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera tagged MainCamera.
		public static Camera main {
			get {
				return Player.Live().Where(go => go.activeInHierarchy && go.tag == "MainCamera")
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		float TanHalf { get { return (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f); } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = v.z * TanHalf, w = h * aspect;
			return new Vector3((v.x / w + 1) * 0.5f * Screen.width, (v.y / h + 1) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float h = position.z * TanHalf, w = h * aspect;
			Vector3 v = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		// In front of the camera and overlapping the screen.
		internal bool Sees(Bounds b) {
			Vector3[] p = b.Corners().Select(c => WorldToScreenPoint(c)).Where(s => s.z > nearClipPlane).ToArray();
			if (p.Length == 0) return false;
			return p.Max(s => s.x) >= 0 && p.Min(s => s.x) <= Screen.width && p.Max(s => s.y) >= 0 && p.Min(s => s.y) <= Screen.height;
		}
	}

	public class Renderer : Component {
		public bool enabled = true, castShadows, receiveShadows;
		Material mat;
		bool instanced;

		public Material sharedMaterial { get { return mat; } set { mat = value; instanced = false; } }
		// The renderer's own instance of its material, named "<name> (Instance)", as in Unity.
		public Material material {
			get {
				if (!instanced) {
					mat = new Material(mat ?? new Material("Default-Diffuse"));
					mat.name += " (Instance)";
					instanced = true;
				}
				return mat;
			}
			set { mat = value; instanced = false; }
		}
		public Material[] materials { get { return new[] { material }; } }

		public Bounds bounds {
			get {
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.one * -0.5f, Vector3.one * 0.5f);
				return local.Through(transform);
			}
		}

		/// <summary>
		/// Visibility is worked out on demand from the main camera alone; Unity reports whether any
		/// camera, the scene view included, rendered the object.
		/// </summary>
		public bool isVisible {
			get {
				Camera cam = Camera.main;
				return enabled && gameObject.activeInHierarchy && cam != null && cam.Sees(bounds);
			}
		}

		internal override Component Clone() {
			Renderer r = (Renderer)base.Clone();
			r.instanced = false;
			return r;
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time; }

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader = Shader.Find("Diffuse");
		public int renderQueue = 2000;

		public Material(string name) { this.name = name; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : default(Color); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		public int[] triangles;
		public Vector3[] normals;
		public Vector2[] uv;
		public Bounds bounds { get; private set; }
		public Vector3[] vertices { get { return verts; } set { verts = value; RecalculateBounds(); } }
		public void RecalculateBounds() {
			bounds = verts.Length == 0 ? new Bounds() : new Bounds(verts.Aggregate(Vector3.Min), verts.Aggregate(Vector3.Max));
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public enum LightType { Spot, Directional, Point }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

	public class Light : Behaviour {
		public float intensity = 1f, range = 10f;
		public LightType type = LightType.Directional;
		public LightRenderMode renderMode;
		public int cullingMask = -1;
		public Color color = Color.white;
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
		public float minEnergy, maxEnergy;
		/// <summary>
		/// Simulate does nothing here, whereas Unity advances the particles.
		/// </summary>
		public void Simulate(float deltaTime) { }
	}

	public class ParticleAnimator : Component {
		Color[] colors = new Color[5];
		// A copy each way, as in Unity.
		public Color[] colorAnimation { get { return (Color[])colors.Clone(); } set { colors = (Color[])value.Clone(); } }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationCurve {
		public float startTime, startValue, endTime, endValue;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			return new AnimationCurve { startTime = timeStart, startValue = valueStart, endTime = timeEnd, endValue = valueEnd };
		}
	}

	public class AnimationClip : Object {
		internal Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
		public AnimationClip() { name = ""; }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves[propertyName] = curve; }
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public WrapMode wrapMode;
		public string playing;
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
		/// <summary>
		/// Play only records the name: no clip is sampled, and it returns true even without such a
		/// clip, where Unity returns false.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		internal override Component Clone() {
			Animation a = (Animation)base.Clone();
			a.clips = new Dictionary<string, AnimationClip>(clips);
			return a;
		}
	}
}
