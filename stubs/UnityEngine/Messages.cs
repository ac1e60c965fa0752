// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// finds a script's messages (Awake, Start, Update...) by reflection as Unity does: private ones
// too, anywhere up the script's base classes, the most derived declaration winning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
	internal sealed class Messages
	{
		private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();
		private static readonly Type[] NoArgs = new Type[0];
		private static readonly Type[] BoolArg = new Type[] { typeof(bool) };

		public MethodInfo Awake;
		public MethodInfo OnEnable;
		public MethodInfo Start;
		public MethodInfo Update;
		public MethodInfo LateUpdate;
		public MethodInfo FixedUpdate;
		public MethodInfo OnDisable;
		public MethodInfo OnDestroy;
		public MethodInfo OnApplicationPause;
		public MethodInfo OnApplicationFocus;
		public MethodInfo OnApplicationQuit;

		public static Messages Of(Type type)
		{
			Messages messages;
			if (!s_Cache.TryGetValue(type, out messages))
			{
				messages = new Messages();
				messages.Awake = Find(type, "Awake", NoArgs);
				messages.OnEnable = Find(type, "OnEnable", NoArgs);
				messages.Start = Find(type, "Start", NoArgs);
				if (messages.Start != null && messages.Start.ReturnType != typeof(void) && messages.Start.ReturnType != typeof(IEnumerator))
					messages.Start = null;
				messages.Update = Find(type, "Update", NoArgs);
				messages.LateUpdate = Find(type, "LateUpdate", NoArgs);
				messages.FixedUpdate = Find(type, "FixedUpdate", NoArgs);
				messages.OnDisable = Find(type, "OnDisable", NoArgs);
				messages.OnDestroy = Find(type, "OnDestroy", NoArgs);
				messages.OnApplicationPause = Find(type, "OnApplicationPause", BoolArg);
				messages.OnApplicationFocus = Find(type, "OnApplicationFocus", BoolArg);
				messages.OnApplicationQuit = Find(type, "OnApplicationQuit", NoArgs);
				s_Cache[type] = messages;
			}
			return messages;
		}

		private static MethodInfo Find(Type type, string name, Type[] parameters)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(name, flags, null, parameters, null);
				if (method != null && !method.IsAbstract && !method.ContainsGenericParameters)
					return method;
			}
			return null;
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
				|| t == typeof(ScriptableObject) || t == typeof(UnityEngine.Object) || t == typeof(object);
		}
	}
}
