// Stand-in for the Unity player loop (Unity engine): the host side that steps frames, sends the script messages, builds scenes and prefabs, and delivers input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<GameObject> _pending = new List<GameObject>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int _constructing;
		static bool _buildingAssets;
		static bool _inFrame;
		static string _sceneToLoad;

		/// <summary>
		/// The live objects of the loaded scenes, assets left out.
		/// </summary>
		public static GameObject[] Objects
		{
			get { return _objects.ToArray(); }
		}

		public static void Scene(string name, Action build)
		{
			_scenes[name] = build;
		}

		/// <summary>
		/// Builds a prefab: objects made by build are assets, which get no messages until cloned.
		/// </summary>
		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			_buildingAssets = true;
			GameObject prefab;
			try
			{
				prefab = build();
			}
			finally
			{
				_buildingAssets = false;
			}
			Resources.Register(path, prefab);
			return prefab;
		}

		/// <summary>
		/// One frame of dt unscaled seconds: Start, FixedUpdate and physics every fixed step of scaled
		/// time, Update, coroutines, LateUpdate, then destruction and any scene load.
		/// </summary>
		public static void Frame(float dt)
		{
			_inFrame = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time._deltaTime = dt * Time.timeScale;
			Time._time += Time._deltaTime;
			RunStarts();
			// Fixed steps catch up with all the scaled time of the frame, with no cap, unlike
			// Unity, which limits a frame's scaled time by Time.maximumDeltaTime. For example, one
			// frame of 1 second at a fixed step of 0.02 runs FixedUpdate and physics 50 times
			// here.
			while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 0.00001f)
			{
				Time._fixedTime += Time.fixedDeltaTime;
				Time._inFixedStep = true;
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time._inFixedStep = false;
			}
			RunStarts();
			Each("Update");
			foreach (var coroutine in _coroutines.ToArray())
			{
				if (coroutine._startFrame < Time.frameCount && !coroutine.Step())
					_coroutines.Remove(coroutine);
			}
			Each("LateUpdate");
			foreach (var obj in _toDestroy.ToArray())
				DestroyNow(obj);
			_toDestroy.Clear();
			_inFrame = false;
			if (_sceneToLoad != null)
			{
				var scene = _sceneToLoad;
				_sceneToLoad = null;
				LoadScene(scene);
			}
		}

		/// <summary>
		/// Runs frames at Application.targetFrameRate (60 when unset) for the given unscaled seconds.
		/// </summary>
		public static void Run(float seconds)
		{
			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			for (int frames = (int)Math.Round(seconds * fps); frames > 0; frames--)
				Frame(1f / fps);
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Sends a message to every behaviour that has woken, as Unity does for application events.
		/// </summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (var behaviour in _behaviours.ToArray())
			{
				if (behaviour._awoken)
					Send(behaviour, message, args);
			}
		}

		/// <summary>
		/// Ends the running game as if the application closed without saving: every object goes,
		/// the persistent ones too, and time starts again from zero.
		/// </summary>
		public static void Reset()
		{
			foreach (var go in _objects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			_coroutines.Clear();
			_toDestroy.Clear();
			_sceneToLoad = null;
			Time._time = Time._fixedTime = Time._deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			// Setting the path drops the prefs read so far: the next launch reads the file again.
			PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		}

		public static void Click(GameObject target)
		{
			var button = target.GetComponent<Button>();
			// A click is delivered even when the Button component itself is disabled, unlike
			// Unity, where a disabled Button ignores the press.
			if (button != null && button.interactable && target.activeInHierarchy)
				button.onClick.Invoke();
		}

		public static void BeginDrag(GameObject target)
		{
			if (!target.activeInHierarchy)
				return;
			foreach (var handler in target.GetComponents<IBeginDragHandler>())
				handler.OnBeginDrag(new PointerEventData());
		}

		public static void Drag(GameObject target, Vector2 delta)
		{
			if (!target.activeInHierarchy)
				return;
			foreach (var handler in target.GetComponents<IDragHandler>())
				handler.OnDrag(new PointerEventData { delta = delta });
		}

		public static void EndDrag(GameObject target)
		{
			if (!target.activeInHierarchy)
				return;
			foreach (var handler in target.GetComponents<IEndDragHandler>())
				handler.OnEndDrag(new PointerEventData());
		}

		internal static void LoadScene(string name)
		{
			if (_inFrame)
			{
				_sceneToLoad = name;
				return;
			}
			foreach (var go in _objects.ToArray())
			{
				if (go.transform.parent == null && !go._dontDestroyOnLoad)
					DestroyNow(go);
			}
			SceneManager._activeScene = name;
			Construct(_scenes[name]);
		}

		/// <summary>
		/// Objects made inside build wake only when it is done, so their fields are wired by then.
		/// </summary>
		internal static void Construct(Action build)
		{
			_constructing++;
			try
			{
				build();
			}
			finally
			{
				_constructing--;
			}
			if (_constructing > 0)
				return;
			var pending = _pending.ToArray();
			_pending.Clear();
			foreach (var go in pending)
				Wake(go);
		}

		static void Wake(GameObject go)
		{
			if (go._destroyed || !go.activeInHierarchy)
				return;
			foreach (var component in go._components.ToArray())
			{
				var behaviour = component as MonoBehaviour;
				if (behaviour == null || behaviour._destroyed)
					continue;
				if (!behaviour._awoken)
				{
					behaviour._awoken = true;
					Send(behaviour, "Awake");
				}
				if (behaviour.enabled && !behaviour._onEnableCalled && go.activeInHierarchy)
				{
					behaviour._onEnableCalled = true;
					Send(behaviour, "OnEnable");
				}
			}
		}

		static void Sleep(MonoBehaviour behaviour)
		{
			StopCoroutines(behaviour);
			if (!behaviour._onEnableCalled)
				return;
			behaviour._onEnableCalled = false;
			Send(behaviour, "OnDisable");
		}

		internal static void Register(GameObject go)
		{
			if (_buildingAssets)
			{
				go._asset = true;
				return;
			}
			_objects.Add(go);
			if (_constructing > 0)
				_pending.Add(go);
		}

		internal static void ComponentAdded(Component component)
		{
			var go = component.gameObject;
			if (go._asset || !(component is MonoBehaviour))
				return;
			_behaviours.Add((MonoBehaviour)component);
			if (_constructing == 0)
				Wake(go);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go._asset || _constructing > 0 || was == go.activeInHierarchy)
				return;
			foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (was)
					Sleep(behaviour);
			}
			if (!was)
			{
				foreach (var child in go.GetComponentsInChildren<Transform>(true))
					Wake(child.gameObject);
			}
		}

		internal static void EnabledChanged(Behaviour component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour == null || component.gameObject._asset || _constructing > 0)
				return;
			if (component.enabled)
				Wake(component.gameObject);
			else
				Sleep(behaviour);
		}

		internal static void Destroy(Object obj)
		{
			if (obj)
				_toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
					DestroyNow(behaviour);
				foreach (var transform in go.GetComponentsInChildren<Transform>(true))
				{
					foreach (var component in transform.gameObject._components)
						component._destroyed = true;
					transform.gameObject._destroyed = true;
					_objects.Remove(transform.gameObject);
				}
				if (go.transform.parent != null)
					go.transform.SetParent(null, false);
				return;
			}
			var mono = obj as MonoBehaviour;
			if (mono != null)
			{
				Sleep(mono);
				if (mono._awoken)
					Send(mono, "OnDestroy");
				_behaviours.Remove(mono);
			}
			var single = obj as Component;
			if (single != null && !(single is Transform))
				single.gameObject._components.Remove(single);
			obj._destroyed = true;
		}

		internal static void StartCoroutine(Coroutine coroutine)
		{
			coroutine._startFrame = Time.frameCount;
			if (coroutine.Step())
				_coroutines.Add(coroutine);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var coroutine in _coroutines)
			{
				if (coroutine._owner == owner)
					coroutine._stopped = true;
			}
		}

		static void RunStarts()
		{
			foreach (var behaviour in _behaviours.ToArray())
			{
				if (behaviour._onEnableCalled && !behaviour._started && !behaviour._destroyed)
				{
					behaviour._started = true;
					Send(behaviour, "Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (var behaviour in _behaviours.ToArray())
			{
				if (behaviour._onEnableCalled && !behaviour._destroyed)
					Send(behaviour, message);
			}
		}

		/// <summary>
		/// Sends a physics message to the woken behaviours of an active object.
		/// </summary>
		internal static void SendToObject(GameObject go, string message, object arg)
		{
			if (go._destroyed || !go.activeInHierarchy)
				return;
			foreach (var component in go._components.ToArray())
			{
				var behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour._awoken && !behaviour._destroyed)
					Send(behaviour, message, arg);
			}
		}

		/// <summary>
		/// Calls the named method of any visibility; an exception is logged and the game goes on, as
		/// in Unity.
		/// </summary>
		static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			var method = FindMessage(behaviour.GetType(), message, args.Length);
			if (method == null)
				return;
			try
			{
				method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Application.Log(e.InnerException.ToString(), LogType.Exception);
			}
		}

		static MethodInfo FindMessage(Type type, string message, int parameters)
		{
			Dictionary<string, MethodInfo> methods;
			if (!_messages.TryGetValue(type, out methods))
				_messages[type] = methods = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			var key = message + parameters;
			if (methods.TryGetValue(key, out method))
				return method;
			for (var t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only a method taking exactly as many parameters as were sent is found. This
					// differs from Unity, which also calls a physics message such as
					// OnCollisionEnter when it is declared without its parameter.
					if (candidate.Name == message && candidate.GetParameters().Length == parameters)
						method = candidate;
				}
			}
			methods[key] = method;
			return method;
		}
	}
}
