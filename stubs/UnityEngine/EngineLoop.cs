// Stand-in for Unity's engine player loop: frames, time, life-cycle messages, coroutines, Invoke, Destroy, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		/// <summary>Ticks once per frame after Update, coroutines and Invoke (DOTween/Spine stand-ins hook here).</summary>
		public static event Action OnFrame;
		public static readonly Dictionary<string, Action<GameObject>> SceneTable = new Dictionary<string, Action<GameObject>>();
		public static readonly Dictionary<string, Action<GameObject>> PrefabTable = new Dictionary<string, Action<GameObject>>();
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		/// <summary>Scene or prefab name -> what the editor wired in it (listeners, references, toggles on), run once its references are filled.</summary>
		public static readonly Dictionary<string, Action<GameObject>> WireTable = new Dictionary<string, Action<GameObject>>();
		/// <summary>Exceptions thrown by scripts (Awake, Update, coroutines, Invoke...) or given to Debug.LogException.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
		public static string ResourcesPath = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		/// <summary>Set by Application.Quit; the host stops its loop.</summary>
		public static bool QuitRequested;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float at, rate; public bool cancelled; }

		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly List<Action> nextFrame = new List<Action>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static SceneData activeScene, ddolScene, buildScene;
		static readonly SceneData templateScene = new SceneData { name = "(prefabs)", template = true };
		static int suppressWake;

		public static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			var actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action a in actions) Guard(a);

			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && Runnable(b))
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
				}
			// Only Start and Update are sent to scripts. Unlike Unity, nothing here ever calls
			// FixedUpdate or LateUpdate, so scripts that rely on those messages never receive
			// them.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Runnable(b)) Call(b, "Update");

			RunCoroutines(false);
			RunInvokes();
			if (OnFrame != null)
				foreach (Action handler in OnFrame.GetInvocationList()) Guard(handler);

			foreach (var p in pendingDestroy.ToArray())
				if (p.at <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
			RunCoroutines(true);
		}

		/// <summary>Destroys everything, unloads all scenes, clears time and queues (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject g in roots.ToArray()) DestroyNow(g);
			prefabs.Clear();
			behaviours.Clear(); roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); nextFrame.Clear(); scenes.Clear();
			activeScene = ddolScene = buildScene = null;
			suppressWake = 0;
			Time.time = Time.deltaTime = Time.unscaledTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Exceptions.Clear();
			QuitRequested = false;
			PlayerPrefs.Reload();
		}

		/// <summary>Application.Quit: OnApplicationQuit on every script, then QuitRequested.</summary>
		internal static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (InScene(b.go)) Call(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		/// <summary>The root objects of the loaded scenes (DontDestroyOnLoad included), oldest first.</summary>
		public static GameObject[] RootObjects() => roots.FindAll(g => InScene(g)).ToArray();

		internal static GameObject[] RootObjectsOf(SceneData scene) => roots.FindAll(g => g.sceneData == scene && InScene(g)).ToArray();

		internal static void AtNextFrame(Action a) => nextFrame.Add(a);

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Exceptions.Add(e);
			Console.Error.WriteLine("[Exception] " + e);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		// ---- scripts' messages (private methods, found by reflection) ----

		static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
			return methodCache[(type, name)] = m;
		}

		static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (Exception e) { LogException(e); return null; }
		}

		static bool InScene(GameObject g)
		{
			SceneData s = SceneOf(g);
			return s != null && s.loaded && !s.template;
		}

		internal static SceneData SceneOf(GameObject g) => g.transform.root.go.sceneData;

		static bool Runnable(MonoBehaviour b) => !b.destroyed && b.enabled && b.go.activeInHierarchy && InScene(b.go);

		// ---- objects and components ----

		internal static void Created(GameObject g)
		{
			g.sceneData = buildScene ?? activeScene ?? (activeScene = NewScene("Untitled"));
			roots.Add(g);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (suppressWake == 0 && InScene(g) && g.activeInHierarchy) Wake(b);
			}
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (!b.destroyed && b.enabled && !b.onEnableCalled && b.go.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (!b.onEnableCalled) return;
			b.onEnableCalled = false;
			Call(b, "OnDisable");
		}

		/// <summary>Brings the scripts of a subtree in line with its active state (Awake/OnEnable or OnDisable).</summary>
		static void Refresh(GameObject g)
		{
			if (suppressWake > 0 || !InScene(g)) return;
			bool active = g.activeInHierarchy;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
				{
					if (active) Wake(b);
					else { Sleep(b); StopCoroutines(b, _ => true); }
				}
			foreach (Transform child in g.transform.children.ToArray())
				if (!child.go.destroyed) Refresh(child.go);
		}

		internal static void SetActive(GameObject g, Action apply)
		{
			apply();
			Refresh(g);
		}

		internal static void EnabledChanged(Behaviour c)
		{
			if (!(c is MonoBehaviour b) || suppressWake > 0 || !InScene(b.go) || !b.go.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		internal static void Reparent(Transform t, Transform newParent)
		{
			bool wasActive = t.go.activeInHierarchy, wasIn = InScene(t.go);
			SceneData scene = SceneOf(t.go);
			if (t.parentT is null) roots.Remove(t.go); else t.parentT.children.Remove(t);
			t.parentT = newParent;
			if (newParent is null) { t.go.sceneData = scene; roots.Add(t.go); }
			else { newParent.children.Add(t); t.go.sceneData = null; }
			if (wasActive != t.go.activeInHierarchy || wasIn != InScene(t.go)) Refresh(t.go);
		}

		internal static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g == null) return;
			GameObject root = g.transform.root.go;
			if (root.sceneData != null && root.sceneData.template) return;
			root.sceneData = ddolScene ??= new SceneData { name = "DontDestroyOnLoad", loaded = true };
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			pendingDestroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Component c in g.components) if (c is MonoBehaviour b) Sleep(b);
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
				foreach (Component c in g.components.ToArray()) RemoveComponent(c);
				g.destroyed = true;
				if (g.transform.parentT is null) roots.Remove(g); else g.transform.parentT.children.Remove(g.transform);
				g.transform.parentT = null;
			}
			else if (obj is Component c)
			{
				// Asking to destroy a Transform is silently ignored here, whereas Unity logs an
				// error that destroying the transform component is not permitted.
				if (c is Transform) return;
				if (c is MonoBehaviour b) Sleep(b);
				RemoveComponent(c);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				StopCoroutines(b, _ => true);
				CancelInvoke(b, null);
			}
			c.destroyed = true;
		}

		internal static T[] FindObjectsOfType<T>() where T : Component
		{
			var found = new List<T>();
			foreach (GameObject g in roots.ToArray())
				if (InScene(g)) found.AddRange(g.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.go.activeInHierarchy || !InScene(owner.go))
			{
				Console.Error.WriteLine("[Error] Coroutine couldn't be started because the game object '" + owner.go?.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.owner, owner) && !co.done && match(co)) co.done = true;
		}

		/// <summary>Runs the coroutine until it yields something to wait for.</summary>
		static void Step(Coroutine co)
		{
			co.waitFor = null;
			co.stepFrame = Time.frameCount;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.stepFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && Ready(co, endOfFrame)) Step(co);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in invokes)
				if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || e.owner.destroyed || Time.time < e.at) continue;
				if (e.rate > 0) e.at = Math.Max(e.at + e.rate, Time.time);
				else e.cancelled = true;
				MethodInfo m = FindMethod(e.owner.GetType(), e.method);
				if (m == null) { Console.Error.WriteLine("[Error] Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); e.cancelled = true; continue; }
				try { m.Invoke(e.owner, null); }
				catch (Exception ex) { LogException(ex); }
			}
			invokes.RemoveAll(e => e.cancelled || e.owner.destroyed);
		}

		// ---- scenes ----

		static SceneData NewScene(string name)
		{
			var s = new SceneData { name = name, loaded = true };
			scenes.Add(s);
			return s;
		}

		internal static SceneData FindScene(string name) => scenes.Find(s => s.loaded && s.name == name);

		/// <summary>
		/// The scene is built and woken inside this call, while Unity's SceneManager.LoadScene
		/// completes on the next frame. Code right after the call already sees the new scene's
		/// objects, and in Single mode the old scenes are already gone.
		/// </summary>
		internal static void LoadScene(string name, LoadSceneMode mode)
		{
			if (!SceneTable.TryGetValue(name, out Action<GameObject> build))
			{
				Console.Error.WriteLine("[Error] Scene '" + name + "' couldn't be loaded: it is not in EngineLoop.SceneTable.");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in scenes.ToArray()) Unload(s);
			SceneData scene = NewScene(name);
			if (mode == LoadSceneMode.Single || activeScene == null || !activeScene.loaded) activeScene = scene;
			Build(name, scene, build);
			foreach (GameObject g in roots.ToArray())
				if (g.sceneData == scene) Refresh(g);
		}

		internal static bool UnloadScene(string name)
		{
			SceneData s = FindScene(name);
			if (s == null) return false;
			Unload(s);
			return true;
		}

		static void Unload(SceneData s)
		{
			s.loaded = false;
			scenes.Remove(s);
			if (activeScene == s) activeScene = scenes.Find(x => x.loaded);
			foreach (GameObject g in roots.ToArray())
				if (g.sceneData == s) DestroyNow(g);
		}

		/// <summary>The prefab template built once from PrefabTable (not in any scene, not updated), null if unknown.</summary>
		public static GameObject GetPrefab(string name)
		{
			if (prefabs.TryGetValue(name, out GameObject p) && !p.destroyed) return p;
			if (!PrefabTable.TryGetValue(name, out Action<GameObject> build)) return null;
			return prefabs[name] = Build(name, templateScene, build);
		}

		/// <summary>A fresh copy of the prefab, itself out of any scene until it is parented into one (as an asset bundle load gives); null if unknown.</summary>
		public static GameObject CopyPrefab(string name)
		{
			GameObject p = GetPrefab(name);
			if (p is null) return null;
			SceneData prev = buildScene;
			buildScene = templateScene;
			try { GameObject copy = (GameObject)Instantiate(p, null, false); copy.name = p.name; return copy; }
			finally { buildScene = prev; }
		}
	}
}
