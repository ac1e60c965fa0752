// Stands in for the Unity engine: UnityEngine.Plane.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		private Vector3 m_Normal;
		private float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		// Distance along the ray to the plane; false when parallel or behind the origin.
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Math.Abs(vdot) < Math.Max(1E-06f * Math.Abs(vdot), float.Epsilon * 8f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
