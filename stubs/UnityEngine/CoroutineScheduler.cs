// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// the coroutine scheduler. A coroutine runs at once up to its first yield; afterwards it is
// resumed after Update (null, WaitForSeconds in scaled time, CustomYieldInstruction, a nested
// Coroutine or IEnumerator, AsyncOperation) or at the end of the frame (WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			s_All.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			co.m_Done = true;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_All)
				if ((object)co.m_Owner == owner)
					co.m_Done = true;
		}

		internal static void Clear()
		{
			foreach (Coroutine co in s_All)
				co.m_Done = true;
			s_All.Clear();
		}

		internal static void Compact()
		{
			s_All.RemoveAll(c => c.m_Done);
		}

		// Resumes every coroutine whose wait is over: the pass after Update, or the end of frame.
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in s_All.ToArray())
				if (!co.m_Done && !co.m_Running && Ready(co, endOfFrame))
					Step(co);
		}

		private static bool Ready(Coroutine co, bool endOfFrame)
		{
			object waiting = co.m_Waiting;
			if (waiting is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || Time.s_FrameCount <= co.m_WaitFrame)
				return false;
			if (waiting == null)
				return true;
			if (waiting is WaitForSeconds)
				return Time.s_Time >= co.m_WaitUntil;
			Coroutine nested = waiting as Coroutine;
			if (nested != null)
				return nested.m_Done;
			CustomYieldInstruction custom = waiting as CustomYieldInstruction;
			if (custom != null)
				return !custom.keepWaiting;
			AsyncOperation operation = waiting as AsyncOperation;
			if (operation != null)
				return operation.isDone;
			return true;
		}

		private static void Step(Coroutine co)
		{
			if (co.m_Done)
				return;
			bool more;
			co.m_Running = true;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				co.m_Running = false;
				Engine.LogException(e);
				Finish(co);
				return;
			}
			co.m_Running = false;
			if (co.m_Done)
				return;
			if (!more)
			{
				Finish(co);
				return;
			}
			Wait(co, co.m_Routine.Current);
		}

		private static void Wait(Coroutine co, object yielded)
		{
			co.m_WaitFrame = Time.s_FrameCount;
			co.m_Waiting = yielded;
			WaitForSeconds seconds = yielded as WaitForSeconds;
			if (seconds != null)
			{
				co.m_WaitUntil = Time.s_Time + seconds.m_Seconds;
				return;
			}
			CustomYieldInstruction custom = yielded as CustomYieldInstruction;
			if (custom != null)
			{
				// Unity asks at once, which starts the instruction's clock.
				bool unused = custom.keepWaiting;
				return;
			}
			IEnumerator nested = yielded as IEnumerator;
			if (nested != null)
			{
				Coroutine child = new Coroutine();
				child.m_Owner = co.m_Owner;
				child.m_Routine = nested;
				co.m_Waiting = child;
				s_All.Add(child);
				Step(child);
			}
		}

		// Ends a coroutine; whoever waits on it goes on at once, as in Unity.
		private static void Finish(Coroutine co)
		{
			co.m_Done = true;
			foreach (Coroutine waiter in s_All.ToArray())
				if (!waiter.m_Done && !waiter.m_Running && (object)waiter.m_Waiting == co && waiter.m_WaitFrame < Time.s_FrameCount)
					Step(waiter);
		}
	}
}
