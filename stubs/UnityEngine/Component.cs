// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Component, anything attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.GetName() : base.GetName(); }
		internal override void SetName(string value)
		{
			if ((object)m_GameObject != null)
				m_GameObject.SetName(value);
			else
				base.SetName(value);
		}

		public Transform transform
		{
			get { EnsureAlive(); return m_GameObject.m_Transform; }
		}

		public GameObject gameObject
		{
			get { EnsureAlive(); return m_GameObject; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}
	}
}
