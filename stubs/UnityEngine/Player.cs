// Stand-in for the Unity engine: the player loop (host API: scenes, frames, input feeding, life cycle),
// with Application, Time, Screen, Input, SystemInfo and the Android bridge that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Drives the engine imitation one fixed 0.02-second frame at a time. Frame starts new
	/// behaviours, then runs FixedUpdate, Update, due invokes and coroutines, LateUpdate and OnGUI,
	/// and ends by applying due destroys and queued scene loads. Script methods are found by name
	/// through reflection and cached. The other classes read or feed state that the host sets,
	/// instead of a device.
	/// </summary>
	public static class Player {
		public static TextWriter Out = Console.Out;
		public static List<string> Errors = new List<string>();
		public static List<string> Opened = new List<string>();
		public static bool QuitRequested;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static string DeviceModel = "PC", OperatingSystem = "Linux";
		public static Dictionary<string, int> AndroidFields = new Dictionary<string, int>();
		public static Action<string> DefaultScene;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public const float FrameStep = 0.02f;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> objects = new List<GameObject>();
		static bool building;
		static string pendingLoad;
		static List<KeyValuePair<string, AsyncOperation>> pendingAdditive = new List<KeyValuePair<string, AsyncOperation>>();
		static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

		class Invocation { public MonoBehaviour target; public string method; public float time, rate; }
		static List<Invocation> invokes = new List<Invocation>();
		class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public AsyncOperation wait; public int frame; }
		static List<Routine> routines = new List<Routine>();

		public static void Print(string line) { Out.WriteLine(line); }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Clears every object, scene, input and time state (for a fresh start in the same process).
		public static void Reset() {
			objects.Clear(); scenes.Clear(); invokes.Clear(); routines.Clear();
			pendingDestroy.Clear(); pendingAdditive.Clear(); pendingLoad = null;
			Errors.Clear(); Opened.Clear(); QuitRequested = false; AudioSource.Played.Clear();
			Platform = RuntimePlatform.LinuxPlayer; DeviceModel = "PC"; AndroidFields.Clear(); DefaultScene = null;
			Time.Reset(); Input.Reset(); GUI.Reset(); Resources.cache.Clear(); PlayerPrefs.Load();
			AudioListener.volume = 1; Screen.orientation = ScreenOrientation.LandscapeLeft;
			Random.rng = new System.Random(1);
		}

		public static void Start(string scene) { Build(scene); }

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		public static void Frame() {
			Time.Advance();
			StartPass();
			// FixedUpdate runs exactly once per frame here, because every frame lasts one fixed
			// step; Unity runs it zero or more times per frame depending on elapsed time.
			if (Time.timeScale > 0) Call("FixedUpdate");
			Call("Update");
			RunInvokes();
			RunRoutines();
			Call("LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.isOn && mb.started) { GUI.BeginCall(); Invoke(mb, "OnGUI", null); }
			}
			GUI.EndFrame();
			EndFrame();
			Input.EndFrame();
		}

		static void StartPass() {
			bool again = true;
			while (again) {
				again = false;
				foreach (MonoBehaviour mb in Behaviours()) {
					if (mb.isOn && !mb.started) { mb.started = true; again = true; Invoke(mb, "Start", null); }
				}
			}
		}

		static void Call(string method) {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.isOn && mb.started) Invoke(mb, method, null);
			}
		}

		static List<MonoBehaviour> Behaviours() {
			return Live().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(mb => !mb.destroyed).ToList();
		}

		public static IEnumerable<GameObject> Live() { return objects.Where(go => !go.destroyed).ToList(); }

		static void EndFrame() {
			foreach (KeyValuePair<Object, float> d in pendingDestroy.Where(d => d.Value <= Time.time).ToList()) {
				pendingDestroy.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLoad != null) {
				string name = pendingLoad;
				pendingLoad = null;
				foreach (GameObject go in Live().Where(go => go.transform.parent == null && !go.keep)) DestroyNow(go);
				Build(name);
			}
			foreach (KeyValuePair<string, AsyncOperation> load in pendingAdditive.ToList()) {
				pendingAdditive.Remove(load);
				Build(load.Key);
				load.Value.isDone = true;
			}
			objects.RemoveAll(go => go.destroyed);
		}

		static void Build(string name) {
			Action build;
			int first = objects.Count;
			building = true;
			try {
				if (scenes.TryGetValue(name, out build)) build();
				else if (DefaultScene != null) DefaultScene(name);
				else Debug.LogError("Scene '" + name + "' couldn't be loaded");
			} finally {
				building = false;
			}
			foreach (GameObject go in objects.Skip(first).ToList()) Wake(go);
		}

		// Turns go and its hierarchy into an asset (a prefab): outside the scene, copied by Instantiate.
		public static GameObject Asset(GameObject go) {
			foreach (Transform t in go.transform.Subtree()) {
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
			}
			return go;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c) {
			if (c is MonoBehaviour) Wake(c.gameObject);
		}

		internal static void Reparented(Transform t) { Refresh(t.gameObject); }

		internal static void Refresh(GameObject go) {
			foreach (Transform t in go.transform.Subtree()) Wake(t.gameObject);
		}

		// Awake on first activation, then OnEnable/OnDisable as the behaviour's active state changes.
		static void Wake(GameObject go) {
			if (building || go.isAsset) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
				if (mb.destroyed || go.destroyed) continue;
				bool active = go.activeInHierarchy;
				if (active && !mb.awoken) { mb.awoken = true; Invoke(mb, "Awake", null); }
				bool on = go.activeInHierarchy && mb.enabled && !mb.destroyed;
				if (on && !mb.isOn && mb.awoken) { mb.isOn = true; Invoke(mb, "OnEnable", null); }
				else if (!on && mb.isOn) { mb.isOn = false; Invoke(mb, "OnDisable", null); }
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (!(obj is GameObject || obj is Component)) { obj.destroyed = true; return; }
			GameObject go = obj as GameObject;
			List<Component> parts = go != null
				? go.transform.Subtree().SelectMany(t => t.gameObject.components).ToList()
				: new List<Component> { (Component)obj };
			// Destroying a Transform silently does nothing here; Unity refuses it and logs an
			// error.
			if (obj is Transform) return;
			foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>()) {
				if (mb.isOn) { mb.isOn = false; Invoke(mb, "OnDisable", null); }
			}
			foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>()) {
				if (mb.awoken) Invoke(mb, "OnDestroy", null);
			}
			foreach (Component c in parts) c.destroyed = true;
			if (go != null) {
				foreach (Transform t in go.transform.Subtree()) t.gameObject.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.RemoveAll(c => ReferenceEquals(c, go.transform));
			}
			invokes.RemoveAll(i => i.target.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
		}

		// Instantiate: a deep copy of the hierarchy; fields pointing inside it point at the copy.
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is GameObject).ToList()) {
				GameObject from = (GameObject)pair.Key, to = (GameObject)pair.Value;
				foreach (Component c in from.components.Where(c => !(c is Transform) && !c.destroyed)) {
					Component copy = c.Clone();
					to.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (Component c in map.Values.OfType<MonoBehaviour>()) Remap(c, map);
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (GameObject go in map.Values.OfType<GameObject>()) objects.Add(go);
			foreach (GameObject go in map.Values.OfType<GameObject>()) Wake(go);
			return root;
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map) {
			Transform t = new Transform();
			t.localPosition = from.transform.localPosition;
			t.localRotation = from.transform.localRotation;
			t.localScale = from.transform.localScale;
			GameObject go = new GameObject(from.name, t);
			go.tag = from.tag;
			go.layer = from.layer;
			go.activeSelf = from.activeSelf;
			t.SetParentRaw(parent);
			map[from] = go;
			map[from.transform] = t;
			foreach (Transform child in from.transform.children) CopyTree(child.gameObject, t, map);
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in SerializedFields(c.GetType())) {
				object value = f.GetValue(c);
				if (value is Object && map.ContainsKey((Object)value)) f.SetValue(c, map[(Object)value]);
				else if (value is Array) {
					Array a = (Array)((Array)value).Clone();
					for (int i = 0; i < a.Length; i++) {
						Object o = a.GetValue(i) as Object;
						if ((object)o != null && map.ContainsKey(o)) a.SetValue(map[o], i);
					}
					f.SetValue(c, a);
				} else if (value is IList && value.GetType().IsGenericType) {
					IList list = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in (IList)value) {
						Object o = item as Object;
						list.Add((object)o != null && map.ContainsKey(o) ? map[o] : item);
					}
					f.SetValue(c, list);
				}
			}
		}

		// The fields Unity serializes on a script: public (or [SerializeField]) instance fields, no delegates.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Player).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
				}
			}
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Method(Type type, string name, int maxParams) {
			string key = type.FullName + "." + name + "/" + maxParams;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= maxParams);
			}
			methods[key] = found;
			return found;
		}

		// Calls a script's method by name, as Unity does; an exception is logged and the loop goes on.
		static bool Invoke(MonoBehaviour mb, string name, object[] args) {
			MethodInfo m = Method(mb.GetType(), name, args == null ? 0 : 1);
			if (m == null) return false;
			object[] actual = m.GetParameters().Length == 0 ? null : args ?? new object[] { null };
			try {
				object result = m.Invoke(mb, actual);
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			} catch (ArgumentException e) {
				Debug.LogError(mb.GetType().Name + "." + name + ": " + e.Message);
			} catch (TargetInvocationException e) {
				Exception inner = e.InnerException;
				Errors.Add(inner.GetType().Name + ": " + inner.Message);
				Print("exception: " + inner.GetType().Name + ": " + inner.Message + " in " + mb.GetType().Name + "." + name
					+ " " + (inner.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
			}
			return true;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options) {
			bool received = false;
			foreach (GameObject go in targets.ToList()) {
				if (!go.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
					if (!mb.destroyed && Invoke(mb, name, new[] { value })) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static Type FindType(string name) {
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) {
			invokes.Add(new Invocation { target = mb, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) {
			invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method) {
			return invokes.Any(i => i.target == mb && i.method == method);
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time).ToList()) {
				if (!invokes.Contains(i) || i.target.destroyed) continue;
				if (i.rate >= 0) i.time += Math.Max(i.rate, FrameStep);
				else invokes.Remove(i);
				Invoke(i.target, i.method, null);
			}
		}

		internal static void StartCoroutine(MonoBehaviour mb, IEnumerator body) {
			Routine r = new Routine { owner = mb, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r) {
			r.frame = Time.frameCount;
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Print("exception: " + e.GetType().Name + ": " + e.Message + " in coroutine of " + r.owner.GetType().Name);
				more = false;
			}
			if (!more) { routines.Remove(r); return; }
			// Only AsyncOperation and WaitForSeconds are waited on. Any other yielded value, a
			// nested coroutine included, resumes the routine on the next frame, where Unity waits
			// for the nested coroutine to finish.
			r.wait = r.body.Current as AsyncOperation;
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			r.until = w != null ? Time.time + w.seconds : 0;
		}

		static void RunRoutines() {
			foreach (Routine r in routines.ToList()) {
				// A routine whose object is inactive is only paused and resumes once the object is
				// active again; Unity stops coroutines when their object is deactivated.
				if (r.frame == Time.frameCount || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) continue;
				if (r.wait != null && !r.wait.isDone) continue;
				if (r.until > Time.time) continue;
				Step(r);
			}
		}

		internal static void LoadLevel(string name) { pendingLoad = name; }
		internal static AsyncOperation LoadLevelAdditive(string name) {
			AsyncOperation op = new AsyncOperation();
			pendingAdditive.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		// Input feeding by the host: one pointer (mouse button 0, and the first touch on a phone) and keys.
		public static void PointerDown(Vector2 screen) { Input.Press(screen); }
		public static void PointerMove(Vector2 screen) { Input.mousePos = screen; }
		public static void PointerUp() { Input.Release(); }
		public static void KeyDown(string key) { Input.keysHeld.Add(Input.Normalize(key)); }
		public static void KeyUp(string key) { Input.keysHeld.Remove(Input.Normalize(key)); Input.keysUp.Add(Input.Normalize(key)); }
		public static void Orient(DeviceOrientation orientation) { Input.deviceOrientation = orientation; }

		// Physics events delivered by the host: a collision or a trigger between two objects.
		public static void Collide(GameObject a, GameObject b) {
			Send(new[] { a }, "OnCollisionEnter", new Collision(b, a.transform.position), SendMessageOptions.DontRequireReceiver);
			Send(new[] { b }, "OnCollisionEnter", new Collision(a, a.transform.position), SendMessageOptions.DontRequireReceiver);
			Send(new[] { a }, "OnCollisionExit", new Collision(b, a.transform.position), SendMessageOptions.DontRequireReceiver);
		}
		public static void Trigger(GameObject a, GameObject b) {
			Send(new[] { a }, "OnTriggerEnter", b.collider, SendMessageOptions.DontRequireReceiver);
			Send(new[] { b }, "OnTriggerEnter", a.collider, SendMessageOptions.DontRequireReceiver);
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		public static RuntimePlatform platform { get { return Player.Platform; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; } }
		public static void LoadLevel(string name) { Player.LoadLevel(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Player.LoadLevelAdditive(name); }
		/// <summary>
		/// Quit only sets a flag and prints; the process keeps running, unlike a Unity player,
		/// which exits.
		/// </summary>
		public static void Quit() { Player.QuitRequested = true; Player.Print("quit"); }
		/// <summary>
		/// The URL is recorded and printed, not opened as Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Player.Opened.Add(url); Player.Print("open url: " + url); }
		public static void ExternalCall(string functionName, params object[] args) { Player.Print("external call: " + functionName); }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Player.DeviceModel; } }
		public static string operatingSystem { get { return Player.OperatingSystem; } }
	}

	public static class Time {
		static float scale = 1;
		public static float time { get; private set; }
		public static float deltaTime { get { return Player.FrameStep * scale; } }
		public static float fixedDeltaTime { get { return Player.FrameStep; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = value; } }
		internal static void Advance() {
			frameCount++;
			// Time and realtimeSinceStartup advance by a fixed step per frame, whatever the wall
			// clock does, and stay at 0 on the first frame; in Unity, deltaTime and real time
			// vary.
			if (frameCount > 1) { time += deltaTime; realtimeSinceStartup += Player.FrameStep; }
		}
		internal static void Reset() { scale = 1; time = 0; realtimeSinceStartup = 0; frameCount = 0; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Screen {
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public enum KeyCode { None, Return, Escape, Menu, UpArrow, DownArrow, RightArrow, LeftArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
	}

	public static class Input {
		internal static bool held, down, up;
		internal static Vector2 mousePos, prevPos, downPos;
		internal static HashSet<string> keysHeld = new HashSet<string>(), keysUp = new HashSet<string>();
		public static DeviceOrientation deviceOrientation { get; internal set; }

		internal static void Reset() {
			held = down = up = false;
			keysHeld.Clear(); keysUp.Clear();
			deviceOrientation = DeviceOrientation.LandscapeLeft;
		}
		internal static void Press(Vector2 p) { held = down = true; mousePos = prevPos = downPos = p; }
		internal static void Release() { held = false; up = true; }
		internal static void EndFrame() { down = up = false; prevPos = mousePos; keysUp.Clear(); }

		internal static string Normalize(string key) {
			KeyCode code;
			if (Enum.TryParse(key, true, out code)) {
				switch (code) {
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				}
			}
			return key.ToLowerInvariant();
		}

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(Normalize(key.ToString())); }
		public static bool GetKey(string name) { return keysHeld.Contains(Normalize(name)); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(Normalize(key.ToString())); }
		public static bool GetKeyUp(string name) { return keysUp.Contains(Normalize(name)); }

		/// <summary>
		/// Only button 0 exists; buttons 1 and 2, which Unity reports, always read false.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static Vector3 mousePosition { get { return mousePos; } }

		/// <summary>
		/// Mouse axes move only while the pointer is held or was just released, and every other
		/// axis reads 0; Unity reads mouse motion whether or not a button is down.
		/// </summary>
		public static float GetAxis(string axis) {
			if (!held && !up) return 0;
			if (axis == "Mouse X") return (mousePos.x - prevPos.x) * 0.1f;
			if (axis == "Mouse Y") return (mousePos.y - prevPos.y) * 0.1f;
			return 0;
		}

		static bool Touching { get { return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && (held || up); } }
		public static int touchCount { get { return Touching ? 1 : 0; } }
		/// <summary>
		/// At most one touch exists, and only when the platform is Android or iPhone; the index is
		/// ignored, where Unity returns the touch at that index.
		/// </summary>
		public static Touch GetTouch(int index) {
			Vector2 delta = mousePos - prevPos;
			TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : delta.magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { phase = phase, position = mousePos, deltaPosition = delta, deltaTime = Time.deltaTime };
		}
		public static Touch[] touches { get { return Touching ? new[] { GetTouch(0) } : new Touch[0]; } }
	}

	/// <summary>
	/// Nothing reaches Java here: the constructor and Dispose do nothing, and Get returns only int
	/// values the host put in AndroidFields, otherwise the default. Call and GetStatic return a new
	/// empty object when one is asked for, and the default value for any other type.
	/// </summary>
	public class AndroidJavaObject : IDisposable {
		public AndroidJavaObject(string className, params object[] args) { }
		public T Get<T>(string fieldName) {
			int value;
			return Player.AndroidFields.TryGetValue(fieldName, out value) ? (T)(object)value : default(T);
		}
		public T Call<T>(string methodName, params object[] args) {
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default(T);
		}
		public T GetStatic<T>(string fieldName) { return Call<T>(fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
