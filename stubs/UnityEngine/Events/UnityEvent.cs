// Stands in for the Unity engine: UnityEngine.Events.UnityEvent.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		// What the Inspector wiring does (internal in Unity; public here for the host).
		public void AddPersistentListener(UnityAction call) { AddPersistentCall(call); }

		public void Invoke()
		{
			foreach (Delegate call in PrepareInvoke())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		// What the Inspector wiring does (internal in Unity; public here for the host).
		public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call); }

		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in PrepareInvoke())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
