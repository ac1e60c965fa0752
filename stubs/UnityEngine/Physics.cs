// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Physics with no simulation, so queries find nothing; LayerMask with the project's
// fixed layer table.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return new Collider[0];
		}
	}

	public struct RaycastHit
	{
		private Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the project's own (from 8 on).
		private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "Obstacles", 8 },
			{ "Avatars", 9 },
			{ "Mobs", 10 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
