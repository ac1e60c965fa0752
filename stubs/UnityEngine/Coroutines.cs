// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// the coroutine types. What each yielded value means is decided in UnityStandIn.Coroutines.
using System.Collections;
using UnityStandIn;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// The handle of a running coroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal bool m_Running;
		// What the coroutine waits for, and the frame in which it started waiting.
		internal object m_Waiting;
		internal int m_WaitFrame;
		internal float m_WaitUntil;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// An operation that ends later (scene loads); a coroutine may yield it to wait for it.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }

		internal void Complete()
		{
			m_IsDone = true;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	// Waits in unscaled time (Time.realtimeSinceStartup), so it ends even while the game is paused.
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_WaitUntilTime = -1f;

		private readonly float m_WaitTime;

		public WaitForSecondsRealtime(float time)
		{
			m_WaitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0f)
					m_WaitUntilTime = Time.realtimeSinceStartup + m_WaitTime;
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
				if (!wait)
					Reset();
				return wait;
			}
		}

		public override void Reset()
		{
			m_WaitUntilTime = -1f;
		}
	}
}
