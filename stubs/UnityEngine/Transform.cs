// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Transform, position, rotation and scale composed through the parent chain, and the
// hierarchy (parent, children, sibling order).
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	/// <summary>
	/// Stores local position, rotation and scale per transform and rebuilds world values on every
	/// read by recursing up the parent chain, so nothing is cached. Reparenting goes through
	/// Engine.Reparent. Sibling order is kept in the parent's child list, or in Engine.Roots for a
	/// transform with no parent. Unlike Unity, there are no matrices, Translate or
	/// TransformDirection.
	/// </summary>
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		// RectTransform keeps its position as an anchored position; these two are its hooks.
		internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
		internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

		// ---- local values ----

		public Vector3 localPosition
		{
			get { EnsureAlive(); return GetLocalPosition(); }
			set { EnsureAlive(); SetLocalPosition(value); }
		}

		public Quaternion localRotation
		{
			get { EnsureAlive(); return m_LocalRotation; }
			set { EnsureAlive(); m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { EnsureAlive(); return m_LocalScale; }
			set { EnsureAlive(); m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { EnsureAlive(); return m_LocalRotation.eulerAngles; }
			set { EnsureAlive(); m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { EnsureAlive(); return WorldPosition; }
			set { EnsureAlive(); WorldPosition = value; }
		}

		internal Vector3 WorldPosition
		{
			get { return (object)m_Parent == null ? GetLocalPosition() : m_Parent.PointToWorld(GetLocalPosition()); }
			set { SetLocalPosition((object)m_Parent == null ? value : m_Parent.PointToLocal(value)); }
		}

		public Quaternion rotation
		{
			get { EnsureAlive(); return WorldRotation; }
			set { EnsureAlive(); WorldRotation = value; }
		}

		internal Quaternion WorldRotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.WorldRotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.WorldRotation) * value; }
		}

		// The scale along the local axes, as far as it can be told without shear (Unity's lossyScale).
		internal Vector3 LossyScale
		{
			// Multiplies scales per axis and ignores the parent's rotation. Unity's lossyScale is
			// read from the world matrix, so a rotated parent with non-uniform scale gives a
			// different result there. Unity's lossyScale is also public, where this one is
			// internal.
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.LossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { EnsureAlive(); return WorldRotation.eulerAngles; }
			set { EnsureAlive(); WorldRotation = Quaternion.Euler(value); }
		}

		public Vector3 up
		{
			get { EnsureAlive(); return WorldRotation * Vector3.up; }
			set { EnsureAlive(); WorldRotation = FromToRotation(Vector3.up, value); }
		}

		// The shortest rotation taking one direction to another (Unity's Quaternion.FromToRotation).
		private static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized;
			Vector3 to = toDirection.normalized;
			if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f)
				return Quaternion.identity;
			float dot = Vector3.Dot(from, to);
			if (dot >= 1f - 1e-6f)
				return Quaternion.identity;
			if (dot <= -1f + 1e-6f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1e-6f)
					axis = Vector3.Cross(Vector3.up, from);
				axis.Normalize();
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 cross = Vector3.Cross(from, to);
			float s = (float)System.Math.Sqrt((1f + dot) * 2f);
			return new Quaternion(cross.x / s, cross.y / s, cross.z / s, s * 0.5f);
		}

		/// <summary>
		/// Read-only here, like right below, while Unity lets both forward and right be set.
		/// </summary>
		public Vector3 forward
		{
			get { EnsureAlive(); return WorldRotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { EnsureAlive(); return WorldRotation * Vector3.right; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			EnsureAlive();
			return PointToWorld(position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			EnsureAlive();
			return PointToLocal(position);
		}

		internal Vector3 PointToWorld(Vector3 p)
		{
			Vector3 inParent = GetLocalPosition() + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return (object)m_Parent == null ? inParent : m_Parent.PointToWorld(inParent);
		}

		internal Vector3 PointToLocal(Vector3 p)
		{
			Vector3 inParent = (object)m_Parent == null ? p : m_Parent.PointToLocal(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - GetLocalPosition());
			return new Vector3(Divide(v.x, m_LocalScale.x), Divide(v.y, m_LocalScale.y), Divide(v.z, m_LocalScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void Rotate(Vector3 eulers)
		{
			EnsureAlive();
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}

		public void LookAt(Vector3 worldPosition)
		{
			EnsureAlive();
			Vector3 forward = worldPosition - WorldPosition;
			if (forward.sqrMagnitude > 0f)
				WorldRotation = Quaternion.LookRotation(forward);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { EnsureAlive(); return m_Parent; }
		}

		public Transform root
		{
			get { EnsureAlive(); return GetRoot(); }
		}

		internal Transform GetRoot()
		{
			Transform t = this;
			while ((object)t.m_Parent != null)
				t = t.m_Parent;
			return t;
		}

		public int childCount
		{
			get { EnsureAlive(); return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			EnsureAlive();
			if (index < 0 || index >= m_Children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public Transform Find(string n)
		{
			EnsureAlive();
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
					if (child.m_GameObject.GetName() == part)
					{
						next = child;
						break;
					}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			EnsureAlive();
			if ((object)parent != null && parent.m_Destroyed)
				parent = null;
			if ((object)parent == (object)m_Parent)
				return;
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
				if ((object)t == this)
					return;
			Vector3 worldPos = WorldPosition;
			Quaternion worldRot = WorldRotation;
			Vector3 worldScale = LossyScale;

			Engine.Reparent(this, parent);

			if (worldPositionStays)
			{
				WorldRotation = worldRot;
				Vector3 parentScale = (object)m_Parent == null ? Vector3.one : m_Parent.LossyScale;
				m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				WorldPosition = worldPos;
			}
			Engine.RefreshHierarchy(m_GameObject);
		}

		internal List<Transform> Siblings
		{
			get { return (object)m_Parent == null ? Engine.Roots : m_Parent.m_Children; }
		}

		public int GetSiblingIndex()
		{
			EnsureAlive();
			return Siblings.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			EnsureAlive();
			List<Transform> siblings = Siblings;
			siblings.Remove(this);
			if (index < 0)
				index = 0;
			if (index > siblings.Count)
				index = siblings.Count;
			siblings.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			EnsureAlive();
			SetSiblingIndex(Siblings.Count);
		}

		// Copies the local placement of another transform (Instantiate).
		internal virtual void CopyLocalFrom(Transform source)
		{
			m_LocalPosition = source.m_LocalPosition;
			m_LocalRotation = source.m_LocalRotation;
			m_LocalScale = source.m_LocalScale;
		}
	}
}
