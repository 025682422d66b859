// Stand-in for the Unity engine: the host side of the engine, which the example and the tests drive. It keeps the
// live objects, steps frames (Start, mouse, Update, coroutines, Invoke timers, LateUpdate, visibility, OnGUI, end of
// frame destroys), sends pause/focus, and holds the settings and records (data folder, reachability, logs, URLs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static partial class Host
	{
		internal const string DefaultLevelName = "Main";

		/// <summary>Runs again on Application.LoadLevel, after every object is destroyed.</summary>
		public static Action SceneBuilder;
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Every Debug.Log/LogWarning/LogError as "LOG text", "WARNING text", "ERROR text".</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>When true, logs, opened URLs and vibrations are not printed.</summary>
		public static bool Quiet;
		public static int Vibrations;

		static string _dataPath;
		static NetworkReachability? _reachability;

		/// <summary>Application.persistentDataPath: env MAGICTV_DATA, else "./data". Setting it reloads PlayerPrefs.</summary>
		public static string DataPath
		{
			get
			{
				if (_dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("MAGICTV_DATA");
					_dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "data") : env;
				}
				return _dataPath;
			}
			set
			{
				_dataPath = value;
				PlayerPrefs.Load();
			}
		}

		/// <summary>Application.internetReachability: env MAGICTV_REACHABILITY, else ReachableViaLocalAreaNetwork.</summary>
		public static NetworkReachability Reachability
		{
			get
			{
				if (_reachability == null)
					_reachability = Enum.TryParse(Environment.GetEnvironmentVariable("MAGICTV_REACHABILITY"), true, out NetworkReachability r)
						? r : NetworkReachability.ReachableViaLocalAreaNetwork;
				return _reachability.Value;
			}
			set { _reachability = value; }
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Timer> _invokes = new List<Timer>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		static GameObject _mouseDownObject;

		class Timer
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		static partial void ResetInput();
		static partial void BeforeGui();
		static partial void AfterFrame();

		/// <summary>Destroys every object and clears the engine's state (input too); keeps DataPath, SceneBuilder and loaded asset-bundle assets.</summary>
		public static void Reset()
		{
			DestroyAll();
			_toDestroy.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_mouseDownObject = null;
			Time.deltaTime = 0;
			Time.time = 0;
			Time.frameCount = 0;
			lock (Logs) Logs.Clear();
			OpenedUrls.Clear();
			Vibrations = 0;
			RenderSettings.Reset();
			Physics.gravity = Physics.DefaultGravity;
			Application.loadedLevelName = DefaultLevelName;
			ResetInput();
		}

		/// <summary>One frame of dt seconds.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour s in scripts)
				if (!s._started && Runs(s))
				{
					s._started = true;
					Call(s, "Start");
				}
			Mouse();
			foreach (MonoBehaviour s in scripts)
				if (s._started && Runs(s)) Call(s, "Update");
			StepCoroutines();
			StepInvokes();
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go._components.ToArray())
					if (c is AudioSource a && !a._destroyed) a.Advance(dt);
			foreach (MonoBehaviour s in scripts)
				if (s._started && Runs(s)) Call(s, "LateUpdate");
			Visibility();
			BeforeGui();
			foreach (MonoBehaviour s in Scripts())
				if (s._started && Runs(s)) Call(s, "OnGUI");
			while (_toDestroy.Count > 0)
			{
				Object[] batch = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			AfterFrame();
		}

		public static void Run(int frames, float dt = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) Step(dt);
		}

		/// <summary>Steps until done() (sleeping ~5 ms between frames so real requests progress); returns done().</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames = 3000, float dt = 1f / 30f)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Step(dt);
				Thread.Sleep(5);
			}
			return done();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour s in Scripts())
				if (!s._destroyed) Call(s, "OnApplicationPause", paused);
		}

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour s in Scripts())
				if (!s._destroyed) Call(s, "OnApplicationFocus", focus);
		}

		internal static void Log(string level, object message)
		{
			string text = level + " " + (message is null ? "Null" : message.ToString());
			lock (Logs) Logs.Add(text);
			Print(text);
		}

		internal static void Print(string text)
		{
			if (!Quiet) Console.WriteLine(text);
		}

		// ---- components and their callbacks ----

		internal static Component CreateComponent(Type type, GameObject go)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type.");
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			return c;
		}

		/// <summary>The component's object is active: Awake once, then OnEnable if enabled.</summary>
		internal static void Activate(Component c)
		{
			if (c._destroyed) return;
			if (!c._awoken)
			{
				c._awoken = true;
				Call(c, "Awake");
				if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
			}
			if (c is Behaviour b && b._enabled && !c._enableSent && !c._destroyed && c._gameObject.activeInHierarchy)
			{
				c._enableSent = true;
				Call(c, "OnEnable");
			}
		}

		internal static void Deactivate(Component c)
		{
			if (!c._enableSent) return;
			c._enableSent = false;
			Call(c, "OnDisable");
		}

		/// <summary>go's active-in-hierarchy state became active: its and its children's components are told.</summary>
		internal static void SetTreeActive(GameObject go, bool active)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (active) Activate(c);
				else Deactivate(c);
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf) SetTreeActive(child.gameObject, active);
		}

		static bool Runs(MonoBehaviour s) { return !s._destroyed && s._enabled && s._gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Objects)
				foreach (Component c in go._components)
					if (c is MonoBehaviour s) list.Add(s);
			return list;
		}

		/// <summary>The most derived instance method of that name and parameter count (any visibility), or null.</summary>
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (_methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			return _methods[(type, name, argc)] = found;
		}

		/// <summary>Calls a script's message method if it has one; an exception is logged and the loop goes on.</summary>
		static void Call(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour s)) return;
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && name == "Start") s.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static void Send(GameObject go, string name)
		{
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour s && Runs(s)) Call(s, name);
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj)
		{
			if (!_toDestroy.Contains(obj)) _toDestroy.Add(obj);
		}

		/// <summary>OnDisable, then OnDestroy, for the object (with its children) or the component; then it is gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed || obj._dying) return;
			obj._dying = true;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Subtree(go, tree);
				foreach (GameObject g in tree.FindAll(g => g.activeInHierarchy))
					foreach (Component c in g._components.ToArray()) Deactivate(c);
				foreach (GameObject g in tree)
					foreach (Component c in g._components.ToArray())
						if (c._awoken && !c._destroyed) Call(c, "OnDestroy");
				go.transform.parent?._children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g._components) c._destroyed = true;
					g._destroyed = true;
					Objects.Remove(g);
				}
			}
			else if (obj is Transform t)
			{
				obj._dying = false;
				Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
			}
			else if (obj is Component c)
			{
				Deactivate(c);
				if (c._awoken) Call(c, "OnDestroy");
				c._destroyed = true;
				c._gameObject._components.Remove(c);
			}
			else obj._destroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform._children) Subtree(child.gameObject, into);
		}

		/// <summary>Destroys every GameObject of the scene now (scene change, Reset); loaded asset-bundle assets stay.</summary>
		internal static void DestroyAll()
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go._destroyed && go.transform.parent is null && !AssetBundle.IsAsset(go)) DestroyNow(go);
			foreach (GameObject go in Objects.ToArray())
				if (!AssetBundle.IsAsset(go)) DestroyNow(go);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Stops the owner's coroutines started with routine.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines)
				if (co.owner == owner && co.routine == routine)
					co.done = true;
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					co.done = true;
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingFor = top.Current;
				co.waitFrame = Time.frameCount;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			return co.waitingFor is WWW www ? www.isDone : Time.frameCount > co.waitFrame;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner._destroyed || !co.owner._gameObject.activeInHierarchy) co.done = true;
				else if (Ready(co)) Advance(co);
			}
			_coroutines.RemoveAll(co => co.done);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float seconds)
		{
			_invokes.Add(new Timer { target = target, method = method, due = Time.time + seconds });
		}

		static void StepInvokes()
		{
			foreach (Timer t in _invokes.ToArray())
			{
				if (t.target._destroyed) _invokes.Remove(t);
				else if (Time.time >= t.due - 1e-5f)
				{
					_invokes.Remove(t);
					if (FindMethod(t.target.GetType(), t.method, 0) == null)
						Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.method + " couldn't be called.");
					else Call(t.target, t.method);
				}
			}
		}

		// ---- mouse and visibility ----

		/// <summary>OnMouseDown on the object whose box collider is under the mouse when button 0 goes down; OnMouseUp on it when it goes up.</summary>
		static void Mouse()
		{
			Camera cam = Camera.main;
			if (Input.GetMouseButtonDown(0) && cam != null
				&& Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
			{
				_mouseDownObject = hit.collider.gameObject;
				Send(_mouseDownObject, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && _mouseDownObject != null)
			{
				GameObject go = _mouseDownObject;
				_mouseDownObject = null;
				Send(go, "OnMouseUp");
			}
		}

		/// <summary>A renderer is visible when enabled, active and its position is in Camera.main's view.</summary>
		static void Visibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go._components.ToArray())
				{
					if (!(c is Renderer r) || r._destroyed) continue;
					bool visible = r.enabled && go.activeInHierarchy && cam != null && InView(cam, r.transform.position);
					if (visible == r._visible) continue;
					r._visible = visible;
					foreach (Component s in go._components.ToArray())
						if (s is MonoBehaviour && !s._destroyed) Call(s, visible ? "OnBecameVisible" : "OnBecameInvisible");
				}
		}

		static bool InView(Camera cam, Vector3 position)
		{
			Vector3 p = cam.WorldToScreenPoint(position);
			return p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane
				&& p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
		}
	}
}
