// Not a Unity API: the stand-in engine's control class, the part of Unity that runs the game. It
// keeps the scene, runs frames (Start, Update, coroutines, LateUpdate, OnGUI, then the end of the
// frame: destroys and level loads), and takes the host's settings: the level and asset hooks, the
// persistent folder, the platform and the keys pressed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Builds the objects of a level by name (the game's start).</summary>
		public static Action<string> LevelBuilder;
		/// <summary>Gives an asset that is not a text file, or null for a blank placeholder.</summary>
		public static Func<string, Type, Object> AssetLoader;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static float frameTime = 0.05f;
		public static bool quitRequested;
		public static string resourcesPath = Path.Combine (AppContext.BaseDirectory, "Assets", "Resources");
		public static readonly List<string> log = new List<string> ();
		public static bool echoLog = Environment.GetEnvironmentVariable ("GAME_LOG") == "1";
		/// <summary>Where the device is, for the location service; null: no position.</summary>
		public static LocationInfo? location;
		/// <summary>The SDK platform whose sign-in answers the game's login and logoff (SDKs.cs); null: none.</summary>
		public static string signIn;

		static string _persistentDataPath = Path.Combine (Path.GetTempPath (), "game-persistent");
		internal static int buildingAsset;
		internal static int frameCount;
		internal static float time;
		internal static string loadedLevelName = "";
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode> ();
		static List<GameObject> scene = new List<GameObject> ();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		static int building;
		static List<GameObject> built = new List<GameObject> ();

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory (_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		public static IEnumerable<GameObject> SceneObjects {
			get { return scene.ToArray (); }
		}

		public static string LoadedLevel {
			get { return loadedLevelName; }
		}

		/// <summary>Presses a key for the next frame (Input.GetKeyDown answers true in it).</summary>
		public static void PressKey (KeyCode key)
		{
			keysPressed.Add (key);
		}

		/// <summary>Builds objects the way a scene file would: Awake runs once all are made.</summary>
		public static void Build (Action build)
		{
			building++;
			try {
				build ();
			} finally {
				if (--building == 0) {
					GameObject[] made = built.ToArray ();
					built.Clear ();
					foreach (GameObject go in made) {
						Sync (go);
					}
				}
			}
		}

		/// <summary>Makes an asset (a prefab): its objects stay out of the scene until instantiated.</summary>
		public static T BuildAsset<T> (Func<T> build)
		{
			buildingAsset++;
			try {
				return build ();
			} finally {
				buildingAsset--;
			}
		}

		/// <summary>Loads a level now, as Application.LoadLevel does at the end of a frame.</summary>
		public static void LoadLevel (string name)
		{
			pendingLevel = name;
			EndOfFrame ();
		}

		/// <summary>Destroys every object and coroutine: a fresh engine for the next run.</summary>
		public static void Reset ()
		{
			for (int left = -1; scene.Count != left;) { // OnDestroy 可能新建物体（如 UIExTexture 取 AssetUpdate），再清一遍
				left = scene.Count;
				foreach (GameObject go in scene.ToArray ()) {
					if (go.transform.parentTransform == null) {
						DestroyNow (go);
					}
				}
			}
			scene.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			pendingLevel = null;
			pendingOperation = null;
			loadedLevelName = "";
			quitRequested = false;
			keysPressed.Clear ();
			keysDown.Clear ();
			location = null;
			signIn = null;
		}

		public static void Frame ()
		{
			frameCount++;
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode> ();
			MonoBehaviour[] list = behaviours.ToArray ();
			foreach (MonoBehaviour b in list) {
				if (!b.destroyed && !b.started && b.isActiveAndEnabled) {
					b.started = true;
					object result = Invoke (b, "Start", null, false, false);
					if (result is IEnumerator) {
						StartCoroutine (b, (IEnumerator)result, "Start");
					}
				}
			}
			Call (list, "Update");
			RunCoroutines ();
			Call (list, "LateUpdate");
			Call (list, "OnGUI");
			EndOfFrame ();
			keysDown.Clear ();
			time += frameTime;
		}

		public static void RunFrames (int count)
		{
			for (int i = 0; i < count; i++) {
				Frame ();
			}
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Wait (float seconds)
		{
			float end = time + seconds;
			while (time < end && !quitRequested) {
				Frame ();
			}
		}

		/// <summary>Runs frames until the condition holds or the real time runs out; answers the condition.</summary>
		public static bool RunUntil (Func<bool> condition, float realSeconds = 10f)
		{
			DateTime end = DateTime.Now.AddSeconds (realSeconds);
			while (!condition ()) {
				if (DateTime.Now > end || quitRequested) {
					return false;
				}
				Frame ();
				System.Threading.Thread.Sleep (5);
			}
			return true;
		}

		static void Call (MonoBehaviour[] list, string message)
		{
			foreach (MonoBehaviour b in list) {
				if (!b.destroyed && b.started && b.isActiveAndEnabled) {
					Invoke (b, message, null, false, false);
				}
			}
		}

		static void EndOfFrame ()
		{
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray ()) {
				if (pair.Value <= time) {
					destroyQueue.Remove (pair);
					DestroyNow (pair.Key);
				}
			}
			if (pendingOperation != null && pendingOperation.framesLeft > 0) {
				pendingOperation.framesLeft--;
			} else if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in scene.ToArray ()) {
					if (go.transform.parentTransform == null && !go.keepOnLoad && !go.destroyed) {
						DestroyNow (go);
					}
				}
				loadedLevelName = level;
				if (LevelBuilder != null) {
					Build (delegate {
						LevelBuilder (level);
					});
				}
				if (pendingOperation != null) {
					pendingOperation.done = true;
					pendingOperation = null;
				}
			}
		}

		internal static void AddToScene (GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform> (true)) {
				GameObject node = t.gameObject;
				if (node.inScene) {
					continue;
				}
				node.inScene = true;
				node.isAsset = false;
				scene.Add (node);
				foreach (Component component in node.components) {
					Register (component);
				}
			}
			Sync (go);
		}

		internal static void Register (Component component)
		{
			if (component is MonoBehaviour && !behaviours.Contains ((MonoBehaviour)component)) {
				behaviours.Add ((MonoBehaviour)component);
			}
		}

		/// <summary>
		/// Brings the scripts under go up to date with their object's active state: Awake once
		/// active, OnEnable/OnDisable as they turn on and off; inactive objects lose their coroutines.
		/// </summary>
		internal static void Sync (GameObject go)
		{
			if (go == null || !go.inScene) {
				return;
			}
			if (building > 0) {
				built.Add (go);
				return;
			}
			foreach (Transform t in go.GetComponentsInChildren<Transform> (true)) {
				bool active = t.gameObject.activeInHierarchy;
				foreach (Component component in t.gameObject.components.ToArray ()) {
					MonoBehaviour b = component as MonoBehaviour;
					if (b == null || b.destroyed) {
						continue;
					}
					if (active && !b.awoken) {
						b.awoken = true;
						Invoke (b, "Awake", null, false, false);
					}
					bool on = active && b.enabled && !b.destroyed;
					if (on && !b.enableCalled) {
						b.enableCalled = true;
						Invoke (b, "OnEnable", null, false, false);
					} else if (!on && b.enableCalled) {
						b.enableCalled = false;
						Invoke (b, "OnDisable", null, false, false);
					}
					if (!active) {
						StopCoroutines (b, null, null);
					}
				}
			}
		}

		internal static void DestroyLater (Object obj, float delay)
		{
			destroyQueue.Add (new KeyValuePair<Object, float> (obj, time + delay));
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component component = obj as Component;
				// Destroying a Transform does nothing here and logs nothing, while Unity refuses
				// it with an error, because a GameObject cannot lose its Transform.
				if (component is Transform) {
					return;
				}
				if (component != null) {
					Retire (component);
					component.go.RemoveComponent (component);
				}
				obj.destroyed = true;
				return;
			}
			foreach (Transform t in go.GetComponentsInChildren<Transform> (true)) {
				foreach (Component component in t.gameObject.components.ToArray ()) {
					Retire (component);
				}
			}
			foreach (Transform t in go.GetComponentsInChildren<Transform> (true)) {
				t.gameObject.destroyed = true;
				foreach (Component component in t.gameObject.components) {
					component.destroyed = true;
				}
				scene.Remove (t.gameObject);
			}
			if (go.transform.parentTransform != null) {
				go.transform.parentTransform.children.Remove (go.transform);
			}
		}

		static void Retire (Component component)
		{
			MonoBehaviour b = component as MonoBehaviour;
			if (b == null || b.destroyed) {
				return;
			}
			if (b.enableCalled) {
				b.enableCalled = false;
				Invoke (b, "OnDisable", null, false, false);
			}
			StopCoroutines (b, null, null);
			if (b.awoken) {
				Invoke (b, "OnDestroy", null, false, false);
			}
			behaviours.Remove (b);
			b.destroyed = true;
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to every script.</summary>
		public static void Pause (bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray ()) {
				Invoke (b, "OnApplicationPause", paused, true, false);
			}
		}

		internal static void Quit ()
		{
			foreach (MonoBehaviour b in behaviours.ToArray ()) {
				Invoke (b, "OnApplicationQuit", null, false, false);
			}
			quitRequested = true;
		}

		// ---- messages -------------------------------------------------------------------------

		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]> ();

		static MethodInfo[] Methods (Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue (key, out found)) {
				List<MethodInfo> list = new List<MethodInfo> ();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters ().Length <= 1 && !m.ContainsGenericParameters) {
							list.Add (m);
						}
					}
				}
				methods [key] = found = list.ToArray ();
			}
			return found;
		}

		static MethodInfo Pick (Type type, string name, object value, bool hasValue)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods (type, name)) {
				ParameterInfo[] p = m.GetParameters ();
				if (p.Length == 0) {
					if (!hasValue) {
						return m;
					}
					none = none ?? m;
				} else if (value == null ? !p [0].ParameterType.IsValueType || !hasValue : p [0].ParameterType.IsInstanceOfType (value)) {
					if (hasValue) {
						return m;
					}
					none = none ?? m;
				}
			}
			return none;
		}

		internal static object Invoke (MonoBehaviour b, string name, object value, bool hasValue)
		{
			return Invoke (b, name, value, hasValue, true);
		}

		static object Invoke (MonoBehaviour b, string name, object value, bool hasValue, bool required)
		{
			MethodInfo m = Pick (b.GetType (), name, value, hasValue);
			if (m == null) {
				if (required) {
					Debug.LogWarning ("No method " + name + " on " + b);
				}
				return null;
			}
			try {
				object[] args = m.GetParameters ().Length == 0 ? null : new object[] { hasValue ? value : null };
				return m.Invoke (b, args);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
				return null;
			}
		}

		internal static bool Send (GameObject go, string name, object value, bool hasValue, bool required)
		{
			bool received = false;
			foreach (Component component in go.components.ToArray ()) {
				MonoBehaviour b = component as MonoBehaviour;
				if (b == null || b.destroyed || Pick (b.GetType (), name, value, hasValue) == null) {
					continue;
				}
				received = true;
				object result = Invoke (b, name, value, hasValue, true);
				if (result is IEnumerator) {
					StartCoroutine (b, (IEnumerator)result, name);
				}
			}
			if (!received && required) {
				Debug.LogWarning ("SendMessage " + name + " has no receiver on " + go.name);
			}
			return received;
		}

		// ---- coroutines -----------------------------------------------------------------------

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine ();
			c.owner = owner;
			c.routine = routine;
			c.methodName = name;
			if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy) {
				if (routine != null) {
					Debug.LogWarning ("Coroutine couldn't be started because " + owner.name + " is inactive");
				}
				c.done = true;
				return c;
			}
			coroutines.Add (c);
			Step (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			try {
				if (!c.routine.MoveNext ()) {
					c.done = true;
				}
			} catch (Exception e) {
				Debug.LogException (e);
				c.done = true;
			}
			if (c.done) {
				coroutines.Remove (c);
				return;
			}
			c.wait = c.routine.Current;
			c.waitFrame = frameCount;
			WaitForSeconds seconds = c.wait as WaitForSeconds;
			if (seconds != null) {
				c.waitUntil = time + seconds.seconds;
			}
		}

		static bool Ready (Coroutine c)
		{
			if (c.wait is WaitForSeconds) {
				// A WaitForSeconds resumes once game time is within half a frame of its end, so a
				// wait that is a multiple of frameTime ends on that frame even if float sums land
				// just under it. With frameTime 0.05, a 0.1 s wait begun at time 0 resumes in the
				// frame whose time is 0.1. Unity resumes only once its time has reached the end.
				return time + frameTime / 2 >= c.waitUntil;
			}
			if (c.wait is WWW) {
				return ((WWW)c.wait).isDone;
			}
			if (c.wait is AsyncOperation) {
				return ((AsyncOperation)c.wait).isDone;
			}
			if (c.wait is Coroutine) {
				return ((Coroutine)c.wait).done;
			}
			return frameCount > c.waitFrame;
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (!c.done && Ready (c)) {
					Step (c);
				}
			}
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.owner != owner) {
					continue;
				}
				bool match = routine != null ? c.routine == routine : name == null || c.methodName == name || c.routine.GetType ().Name.StartsWith ("<" + name + ">");
				if (match) {
					c.done = true;
					coroutines.Remove (c);
				}
			}
		}

		// ---- log ------------------------------------------------------------------------------

		internal static void Log (string line)
		{
			lock (log) {
				log.Add (line);
				if (log.Count > 2000) {
					log.RemoveRange (0, 1000);
				}
			}
			if (echoLog) {
				Console.Error.WriteLine (line);
			}
		}
	}
}
