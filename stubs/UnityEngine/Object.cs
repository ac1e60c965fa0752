// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Object, the base of every engine object. A destroyed object compares equal to null,
// converts to false and answers Equals(null) with true, as in Unity.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID;

		private readonly int m_InstanceID;
		private string m_Name = "";
		// Set once the object has really been destroyed (after OnDestroy).
		internal bool m_Destroyed;
		// Set while OnDisable/OnDestroy run for it.
		internal bool m_Dying;

		public Object()
		{
			m_InstanceID = --s_NextInstanceID;
		}

		public string name
		{
			get { EnsureAlive(); return GetName(); }
			set { EnsureAlive(); SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		internal void EnsureAlive()
		{
			if (m_Destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}

		public override bool Equals(object other)
		{
			Object otherAsObject = other as Object;
			if (otherAsObject == null && other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, otherAsObject);
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			if (m_Destroyed)
				return "null";
			return GetName() + " (" + GetType().FullName + ")";
		}

		private static bool IsAlive(Object o)
		{
			return !o.m_Destroyed;
		}

		private static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null;
			bool rhsNull = (object)rhs == null;
			if (lhsNull && rhsNull)
				return true;
			if (rhsNull)
				return !IsAlive(lhs);
			if (lhsNull)
				return !IsAlive(rhs);
			return ReferenceEquals(lhs, rhs);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		// ---- destruction ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if ((object)target == null)
				return;
			GameObject go = target as GameObject;
			Component component = target as Component;
			if ((object)component != null)
				go = component.m_GameObject;
			if ((object)go == null)
				return;
			// This stub marks the root of the object's hierarchy; Unity only acts when given a
			// root GameObject and warns for a child.
			Transform root = go.m_Transform.GetRoot();
			Engine.SetDontDestroy(root.m_GameObject, true);
		}

		// ---- finding ----

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Engine.EnumerateActiveObjects(typeof(T)))
				return (T)o;
			return null;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.EnumerateActiveObjects(type))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (Object o in Engine.EnumerateActiveObjects(typeof(T)))
				result.Add((T)o);
			return result.ToArray();
		}

		// ---- cloning ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, null, null);
		}
	}
}
