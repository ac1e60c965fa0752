// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// small engine services. PlayerPrefs keeps its values in memory; Resources has no assets to free;
// Gizmos and GUI draw nothing; Shader ids are handed out per name; the exceptions Unity throws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

		public static bool HasKey(string key)
		{
			return s_Ints.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			s_Ints[key] = value;
		}

		internal static void DeleteAll()
		{
			s_Ints.Clear();
		}
	}

	public static class Resources
	{
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static class GUI
	{
		public static bool enabled { get; set; } = true;

		public static void Label(Rect position, string text)
		{
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			return value;
		}
	}

	public static class Shader
	{
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id))
			{
				id = s_Ids.Count + 1;
				s_Ids[name] = id;
			}
			return id;
		}
	}

	public struct SortingLayer
	{
		// Only the default layer exists here (there is no tag manager asset); Unity answers 0 for
		// unknown names too.
		public static int GetLayerValueFromName(string name)
		{
			return 0;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
