// Stands in for the Unity engine: UnityEngine.EventSystems.ExecuteEvents. Sends an event to the
// components of a GameObject that implement the handler interface, as Unity does: only on an active
// object, and only to enabled Behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = Execute;

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return s_PointerClickHandler; }
		}

		private static void Execute(IPointerClickHandler handler, BaseEventData eventData)
		{
			handler.OnPointerClick(ValidateEventData<PointerEventData>(eventData));
		}

		private static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T t = data as T;
			if (t == null)
			{
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			}
			return t;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetEventList<T>(target);
			for (int i = 0; i < handlers.Count; i++)
			{
				try
				{
					functor(handlers[i], eventData);
				}
				catch (Exception e)
				{
					// Unity logs the exception and goes on with the next handler.
					UnityStandIn.Engine.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetEventList<T>(go).Count != 0;
		}

		private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> results = new List<T>();
			if (go == null || !go.activeInHierarchy) return results;
			foreach (Component component in go.GetComponents<Component>())
			{
				if (!(component is T)) continue;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !(behaviour.enabled && behaviour.gameObject.activeInHierarchy)) continue;
				results.Add((T)(object)component);
			}
			return results;
		}
	}
}
