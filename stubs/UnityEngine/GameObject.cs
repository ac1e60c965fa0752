// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.GameObject, a named holder of components in a hierarchy, with activation that runs
// Awake/OnEnable/OnDisable on its behaviours.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		internal string m_Tag = "Untagged";
		internal bool m_DontDestroy;
		// Set while Instantiate builds a copy: no messages are sent until it is whole.
		internal bool m_UnderConstruction;
		// An inactive holder of assets (prefabs): see Engine.HoldAssets.
		internal bool m_AssetHolder;
		private string m_GOName = "";

		public GameObject(string name)
		{
			Create(name, null);
		}

		public GameObject(string name, params Type[] components)
		{
			Create(name, components);
		}

		internal GameObject(string name, bool rectTransform, bool underConstruction)
		{
			m_GOName = name ?? "";
			m_UnderConstruction = underConstruction;
			Transform t = rectTransform ? new RectTransform() : new Transform();
			AttachTransform(t);
			Engine.RegisterGameObject(this);
		}

		private void Create(string name, Type[] components)
		{
			m_GOName = name ?? "";
			bool rect = false;
			if (components != null)
				foreach (Type type in components)
					if (type == typeof(RectTransform))
						rect = true;
			AttachTransform(rect ? new RectTransform() : new Transform());
			Engine.RegisterGameObject(this);
			if (components != null)
				foreach (Type type in components)
					if (!typeof(Transform).IsAssignableFrom(type))
						AddComponent(type);
		}

		internal void AttachTransform(Transform t)
		{
			t.m_GameObject = this;
			m_Transform = t;
			m_Components.Insert(0, t);
		}

		internal override string GetName() { return m_GOName; }
		internal override void SetName(string value) { m_GOName = value ?? ""; }

		public Transform transform
		{
			get { EnsureAlive(); return m_Transform; }
		}

		public GameObject gameObject
		{
			get { EnsureAlive(); return this; }
		}

		public int layer
		{
			get { EnsureAlive(); return m_Layer; }
			// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
			// other value.
			set { EnsureAlive(); m_Layer = value; }
		}

		public string tag
		{
			get { EnsureAlive(); return m_Tag; }
			// Any string is stored here; Unity rejects a tag that is not defined in the project's
			// tag list.
			set { EnsureAlive(); m_Tag = value; }
		}

		public bool activeSelf
		{
			get { EnsureAlive(); return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { EnsureAlive(); return IsActiveInHierarchy; }
		}

		internal bool IsActiveInHierarchy
		{
			get
			{
				if (m_UnderConstruction)
					return false;
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		// Active as far as component lookups go: an asset (an object under an asset holder) answers
		// them as its own activeSelf chain says, as a prefab asset does in Unity.
		internal bool IsActiveForLookup
		{
			get
			{
				if (m_UnderConstruction)
					return false;
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (t.m_GameObject.m_AssetHolder)
						return true;
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			EnsureAlive();
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Engine.RefreshHierarchy(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			EnsureAlive();
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			EnsureAlive();
			foreach (Component c in m_Components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			EnsureAlive();
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
				if (c is T)
					result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			EnsureAlive();
			return FindInChildren<T>(this, includeInactive);
		}

		private static T FindInChildren<T>(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.IsActiveForLookup)
				return default(T);
			foreach (Component c in go.m_Components)
				if (c is T)
					return (T)(object)c;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				T found = FindInChildren<T>(child.m_GameObject, includeInactive);
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			EnsureAlive();
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.IsActiveForLookup)
				return;
			foreach (Component c in go.m_Components)
				if (c is T)
					result.Add((T)(object)c);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.m_GameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			EnsureAlive();
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!go.IsActiveForLookup)
					continue;
				foreach (Component c in go.m_Components)
					if (c is T)
						return (T)(object)c;
			}
			return default(T);
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			foreach (Object o in Engine.EnumerateActiveObjects(typeof(GameObject)))
			{
				GameObject go = (GameObject)o;
				if (name.IndexOf('/') < 0)
				{
					if (go.m_GOName == name)
						return go;
				}
				else if (MatchesPath(go, name))
					return go;
			}
			return null;
		}

		private static bool MatchesPath(GameObject go, string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			Transform t = go.m_Transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if ((object)t == null || t.m_GameObject.m_GOName != parts[i])
					return false;
				t = t.m_Parent;
			}
			return !rooted || (object)t == null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (Object o in Engine.EnumerateActiveObjects(typeof(GameObject)))
				if (((GameObject)o).m_Tag == tag)
					return (GameObject)o;
			return null;
		}
	}
}
