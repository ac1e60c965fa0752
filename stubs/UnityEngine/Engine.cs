// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// the player loop and the object lifecycle. UnityStandIn.Engine is what the host (and tests) drive
// in place of the Unity player; it is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	public static class Engine
	{
		internal static readonly List<Transform> Roots = new List<Transform>();
		private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<Behaviour> s_PendingStarts = new List<Behaviour>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingSceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static readonly Dictionary<Type, int> s_ExecutionOrder = new Dictionary<Type, int>();
		private static string s_PersistentDataPath;

		// Called by scene loads with the scene's name: creates that scene's objects.
		public static Action<string> SceneBuilder;

		// Raised for every exception a script throws inside a message or coroutine (Unity logs it
		// and goes on; so does this loop).
		public static event Action<Exception> ExceptionLogged;

		// The project's script execution order (a project setting): a script with a lower number gets
		// its messages before the others in each frame; scripts not named here are 0, in the order
		// they were added.
		public static void SetExecutionOrder(Type script, int order)
		{
			s_ExecutionOrder[script] = order;
		}

		// Set by Application.Quit; the host ends its loop.
		public static bool QuitRequested { get; internal set; }

		public static RuntimePlatform Platform { get; } = DefaultPlatform();

		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistentData");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		private static RuntimePlatform DefaultPlatform()
		{
			if (OperatingSystem.IsWindows())
				return RuntimePlatform.WindowsPlayer;
			if (OperatingSystem.IsMacOS())
				return RuntimePlatform.OSXPlayer;
			return RuntimePlatform.LinuxPlayer;
		}

		// ---- the frame ----

		// One frame of dt seconds (unscaled): the destroys asked for since the last frame (a tap's
		// land between frames; in Unity they end the frame the tap came in), scene loads, Start,
		// FixedUpdate on the fixed step, Update, coroutines, LateUpdate, destroys, end-of-frame
		// coroutines.
		public static void Tick(float dt)
		{
			ProcessDestroys();
			Time.s_FrameCount++;
			Time.s_UnscaledDeltaTime = dt;
			Time.s_DeltaTime = dt * Time.s_TimeScale;
			Time.s_UnscaledTime += dt;
			Time.s_RealtimeSinceStartup += dt;
			Time.s_Time += Time.s_DeltaTime;

			ProcessSceneLoads();
			RunPendingStarts();

			while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time)
			{
				Time.s_FixedTime += Time.s_FixedDeltaTime;
				Time.s_InFixedStep = true;
				try
				{
					Broadcast(m => m.FixedUpdate);
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
			}

			Broadcast(m => m.Update);
			Coroutines.Resume(false);
			Broadcast(m => m.LateUpdate);
			ProcessDestroys();
			Coroutines.Resume(true);
			ProcessDestroys();
			Input.EndFrame();

			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
			Coroutines.Compact();
		}

		// Destroys everything (DontDestroyOnLoad objects too) at once and resets time, input,
		// PlayerPrefs, the active scene and the quit flag; the scene builder, data folder and
		// execution order stay.
		public static void Reset()
		{
			s_PendingSceneLoads.Clear();
			foreach (Transform root in Roots.ToArray())
				DestroyNow(root.m_GameObject);
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
				DestroyNow(so);
			Roots.Clear();
			s_Behaviours.Clear();
			s_ScriptableObjects.Clear();
			s_PendingDestroys.Clear();
			s_PendingStarts.Clear();
			Coroutines.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			SceneManager.s_ActiveScene = new Scene("");
			QuitRequested = false;
		}

		public static void SendApplicationPause(bool pauseStatus)
		{
			BroadcastToActive(m => m.OnApplicationPause, new object[] { pauseStatus });
		}

		public static void SendApplicationFocus(bool hasFocus)
		{
			BroadcastToActive(m => m.OnApplicationFocus, new object[] { hasFocus });
		}

		public static void SendApplicationQuit()
		{
			BroadcastToActive(m => m.OnApplicationQuit, null);
		}

		// Behaviours enabled during the pass (an object activated by another's Update) get the
		// message from the next pass on, as Unity adds them to its lists only then.
		private static void Broadcast(Func<Messages, MethodInfo> pick)
		{
			foreach (Behaviour b in s_Behaviours.FindAll(live => live.m_Live && live.m_Started))
			{
				MethodInfo method = pick(Messages.Of(b.GetType()));
				if (method == null || b.m_Destroyed || !b.m_Live)
					continue;
				Call(b, method, null);
			}
		}

		private static void BroadcastToActive(Func<Messages, MethodInfo> pick, object[] args)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				MethodInfo method = pick(Messages.Of(b.GetType()));
				if (method == null || b.m_Destroyed || !b.m_Awoken || !b.m_GameObject.IsActiveInHierarchy)
					continue;
				Call(b, method, args);
			}
		}

		private static void RunPendingStarts()
		{
			while (s_PendingStarts.Count > 0)
			{
				Behaviour[] pending = s_PendingStarts.ToArray();
				s_PendingStarts.Clear();
				foreach (Behaviour b in pending)
				{
					if (b.m_Destroyed || !b.m_Live || b.m_Started)
						continue;
					b.m_Started = true;
					Messages messages = Messages.Of(b.GetType());
					if (messages.Start == null)
						continue;
					object result = Call(b, messages.Start, null);
					IEnumerator routine = result as IEnumerator;
					MonoBehaviour mb = b as MonoBehaviour;
					if (routine != null && (object)mb != null && !mb.m_Destroyed && mb.m_GameObject.IsActiveInHierarchy)
						Coroutines.Start(mb, routine);
				}
			}
		}

		// Calls a message; an exception is logged as Unity logs it, and the loop goes on.
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
			Action<Exception> handler = ExceptionLogged;
			if (handler != null)
				handler(e);
		}

		// ---- objects and lifecycle ----

		// Makes an inactive object the holder of the program's assets (prefabs): objects under it
		// stay out of the scene (no messages, not found by FindObjectsOfType), but answer component
		// lookups (GetComponent(s)InChildren/InParent) by their own activeSelf, as prefab assets do.
		public static void HoldAssets(GameObject holder)
		{
			holder.m_AssetHolder = true;
		}

		internal static void RegisterGameObject(GameObject go)
		{
			Roots.Add(go.m_Transform);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
					ReplaceTransform(go, new RectTransform());
				return go.m_Transform;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type needed = require.m_Type0;
				// An interface or abstract type can't be added: it is only a requirement.
				if (needed == null || needed.IsAbstract)
					continue;
				bool present = false;
				foreach (Component c in go.m_Components)
					if (needed.IsInstanceOfType(c))
						present = true;
				if (!present)
					AddComponent(go, needed);
			}
			Component component = (Component)Serialization.NewInstance(type);
			component.m_GameObject = go;
			go.m_Components.Add(component);
			Serialization.FillNulls(component, 0);
			Behaviour behaviour = component as Behaviour;
			if ((object)behaviour != null)
			{
				AddBehaviour(behaviour);
				RefreshBehaviour(behaviour);
			}
			return component;
		}

		internal static Component AddComponentUnderConstruction(GameObject go, Type type)
		{
			Component component = (Component)Serialization.NewInstance(type);
			component.m_GameObject = go;
			go.m_Components.Add(component);
			Behaviour behaviour = component as Behaviour;
			if ((object)behaviour != null)
				AddBehaviour(behaviour);
			return component;
		}

		// Keeps the behaviours in the execution order, and in the order they were added within it.
		private static void AddBehaviour(Behaviour behaviour)
		{
			int order = OrderOf(behaviour);
			int i = s_Behaviours.Count;
			while (i > 0 && OrderOf(s_Behaviours[i - 1]) > order)
				i--;
			s_Behaviours.Insert(i, behaviour);
		}

		private static int OrderOf(Behaviour behaviour)
		{
			int order;
			return s_ExecutionOrder.TryGetValue(behaviour.GetType(), out order) ? order : 0;
		}

		private static void ReplaceTransform(GameObject go, Transform replacement)
		{
			Transform old = go.m_Transform;
			replacement.m_GameObject = go;
			replacement.m_Parent = old.m_Parent;
			List<Transform> siblings = old.Siblings;
			siblings[siblings.IndexOf(old)] = replacement;
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = replacement;
				replacement.m_Children.Add(child);
			}
			old.m_Children.Clear();
			replacement.CopyLocalFrom(old);
			go.m_Components[go.m_Components.IndexOf(old)] = replacement;
			go.m_Transform = replacement;
			old.m_Destroyed = true;
		}

		internal static ScriptableObject CreateScriptableObject(Type type)
		{
			ScriptableObject so = (ScriptableObject)Serialization.NewInstance(type);
			Serialization.FillNulls(so, 0);
			StartScriptableObject(so);
			return so;
		}

		// Registers a new ScriptableObject and sends it Awake and OnEnable.
		internal static void StartScriptableObject(ScriptableObject so)
		{
			s_ScriptableObjects.Add(so);
			Messages messages = Messages.Of(so.GetType());
			if (messages.Awake != null)
				Call(so, messages.Awake, null);
			if (messages.OnEnable != null && !so.m_Destroyed)
				Call(so, messages.OnEnable, null);
		}

		// Brings a behaviour's state in line with its object's activity and its enabled flag:
		// Awake once the object is active, then OnEnable/OnDisable, and Start queued.
		internal static void RefreshBehaviour(Behaviour b)
		{
			if (b.m_Destroyed || b.m_Dying)
				return;
			GameObject go = b.m_GameObject;
			if (!b.m_Awoken && go.IsActiveInHierarchy)
			{
				b.m_Awoken = true;
				Messages messages = Messages.Of(b.GetType());
				if (messages.Awake != null)
					Call(b, messages.Awake, null);
				if (b.m_Destroyed || b.m_Dying)
					return;
			}
			bool live = b.m_Awoken && b.m_Enabled && go.IsActiveInHierarchy;
			if (live && !b.m_Live)
			{
				b.m_Live = true;
				Messages messages = Messages.Of(b.GetType());
				if (messages.OnEnable != null)
					Call(b, messages.OnEnable, null);
				if (!b.m_Started)
					s_PendingStarts.Add(b);
			}
			else if (!live && b.m_Live)
			{
				b.m_Live = false;
				Messages messages = Messages.Of(b.GetType());
				if (messages.OnDisable != null)
					Call(b, messages.OnDisable, null);
			}
		}

		// After an object's activity changed: every behaviour below it catches up, and inactive
		// objects lose their coroutines.
		internal static void RefreshHierarchy(GameObject go)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectTree(go, objects);
			foreach (GameObject g in objects)
			{
				if (g.m_Destroyed || g.m_Dying)
					continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null)
						RefreshBehaviour(b);
				}
				if (!g.IsActiveInHierarchy)
					foreach (Component c in g.m_Components)
						if (c is MonoBehaviour)
							Coroutines.StopAll((MonoBehaviour)c);
			}
		}

		internal static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectTree(child.m_GameObject, into);
		}

		internal static void Reparent(Transform t, Transform parent)
		{
			t.Siblings.Remove(t);
			t.m_Parent = parent;
			if ((object)parent == null)
			{
				Roots.Add(t);
			}
			else
			{
				parent.m_Children.Add(t);
				SetDontDestroy(t.m_GameObject, parent.m_GameObject.m_DontDestroy);
			}
		}

		internal static void SetDontDestroy(GameObject go, bool value)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectTree(go, objects);
			foreach (GameObject g in objects)
				g.m_DontDestroy = value;
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + delay));
		}

		private static void ProcessDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_PendingDestroys.Count; i++)
				{
					KeyValuePair<Object, float> entry = s_PendingDestroys[i];
					if (entry.Key.m_Destroyed)
					{
						s_PendingDestroys.RemoveAt(i--);
					}
					else if (entry.Value <= Time.s_Time)
					{
						due.Add(entry.Key);
						s_PendingDestroys.RemoveAt(i--);
					}
				}
				if (due.Count == 0)
					return;
				foreach (Object o in due)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || obj.m_Dying)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			Component component = obj as Component;
			if ((object)component != null)
			{
				DestroyComponent(component);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null)
			{
				so.m_Dying = true;
				Messages messages = Messages.Of(so.GetType());
				if (messages.OnDisable != null)
					Call(so, messages.OnDisable, null);
				if (messages.OnDestroy != null)
					Call(so, messages.OnDestroy, null);
			}
			obj.m_Destroyed = true;
		}

		private static void DestroyGameObject(GameObject go)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectTree(go, objects);
			foreach (GameObject g in objects)
				g.m_Dying = true;
			foreach (GameObject g in objects)
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null && b.m_Live && !b.m_Destroyed)
					{
						b.m_Live = false;
						Messages messages = Messages.Of(b.GetType());
						if (messages.OnDisable != null)
							Call(b, messages.OnDisable, null);
					}
				}
			foreach (GameObject g in objects)
				foreach (Component c in g.m_Components)
					if (c is MonoBehaviour)
						Coroutines.StopAll((MonoBehaviour)c);
			foreach (GameObject g in objects)
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null && b.m_Awoken && !b.m_Destroyed)
					{
						Messages messages = Messages.Of(b.GetType());
						if (messages.OnDestroy != null)
							Call(b, messages.OnDestroy, null);
					}
				}
			Transform t = go.m_Transform;
			t.Siblings.Remove(t);
			t.m_Parent = null;
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.m_Components)
					c.m_Destroyed = true;
				g.m_Destroyed = true;
			}
		}

		private static void DestroyComponent(Component component)
		{
			component.m_Dying = true;
			Behaviour b = component as Behaviour;
			if ((object)b != null)
			{
				Messages messages = Messages.Of(b.GetType());
				if (b.m_Live)
				{
					b.m_Live = false;
					if (messages.OnDisable != null)
						Call(b, messages.OnDisable, null);
				}
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb != null)
					Coroutines.StopAll(mb);
				if (b.m_Awoken && messages.OnDestroy != null)
					Call(b, messages.OnDestroy, null);
			}
			component.m_GameObject.m_Components.Remove(component);
			component.m_Destroyed = true;
		}

		// ---- finding ----

		// Objects of a type on active objects (in hierarchy order), then live ScriptableObjects.
		internal static IEnumerable<Object> EnumerateActiveObjects(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Transform root in Roots)
				CollectActive(root.m_GameObject, type, found);
			foreach (ScriptableObject so in s_ScriptableObjects)
				if (!so.m_Destroyed && type.IsInstanceOfType(so))
					found.Add(so);
			return found;
		}

		private static void CollectActive(GameObject go, Type type, List<Object> found)
		{
			if (go.m_Destroyed || !go.m_ActiveSelf || go.m_UnderConstruction)
				return;
			if (type.IsInstanceOfType(go))
				found.Add(go);
			foreach (Component c in go.m_Components)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectActive(child.m_GameObject, type, found);
		}

		// ---- scenes ----

		internal static void QueueSceneLoad(string sceneName, AsyncOperation operation)
		{
			s_PendingSceneLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
		}

		private static void ProcessSceneLoads()
		{
			while (s_PendingSceneLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_PendingSceneLoads[0];
				s_PendingSceneLoads.RemoveAt(0);
				LoadSceneNow(load.Key);
				if (load.Value != null)
					load.Value.Complete();
			}
		}

		private static void LoadSceneNow(string sceneName)
		{
			foreach (Transform root in Roots.ToArray())
				if (!root.m_GameObject.m_DontDestroy)
					DestroyNow(root.m_GameObject);
			Scene scene = new Scene(sceneName);
			SceneManager.s_ActiveScene = scene;
			Action<string> builder = SceneBuilder;
			if (builder != null)
				builder(sceneName);
			SceneManager.RaiseSceneLoaded(scene, LoadSceneMode.Single);
		}
	}
}
