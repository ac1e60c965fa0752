// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.MonoBehaviour, the base of the game's scripts; the engine finds their messages
// (Awake, Start, Update...) by reflection and runs their coroutines.
using System.Collections;
using UnityStandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			EnsureAlive();
			if (!m_GameObject.IsActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + m_GameObject.GetName() + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EnsureAlive();
			if (routine != null && (object)routine.m_Owner == this)
				Coroutines.Stop(routine);
		}

		// Unity stops by name only coroutines started by name; this game starts none that way.
		public void StopCoroutine(string methodName)
		{
			EnsureAlive();
		}

		public void StopAllCoroutines()
		{
			EnsureAlive();
			Coroutines.StopAll(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
