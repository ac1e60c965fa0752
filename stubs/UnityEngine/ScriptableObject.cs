// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.ScriptableObject, a data object outside any scene. CreateInstance fills its
// serialized fields as Unity's serializer does and sends Awake and OnEnable.
using System;
using UnityStandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return Engine.CreateScriptableObject(type);
		}
	}
}
