// Stands in for the Unity engine: UnityEngine.Events.UnityEventBase. Listeners are of two kinds, as
// in Unity: persistent ones (wired in the Inspector; here the host adds them) and runtime ones
// (AddListener). Invoke calls the persistent ones first, from a snapshot taken when it starts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		// Persistent calls are saved with the event (a copy keeps them); runtime ones are not.
		private readonly List<Delegate> persistentCalls = new List<Delegate>();
		[NonSerialized] private readonly List<Delegate> runtimeCalls = new List<Delegate>();

		public int GetPersistentEventCount()
		{
			return persistentCalls.Count;
		}

		protected void AddPersistentCall(Delegate call)
		{
			persistentCalls.Add(call);
		}

		protected void AddCall(Delegate call)
		{
			runtimeCalls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			runtimeCalls.RemoveAll(c => c.Equals(call));
		}

		protected List<Delegate> PrepareInvoke()
		{
			List<Delegate> calls = new List<Delegate>(persistentCalls);
			calls.AddRange(runtimeCalls);
			return calls;
		}
	}
}
