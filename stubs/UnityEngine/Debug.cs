// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Debug. Messages go to the console (stdout), prefixed by their level; lines are not
// drawn.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		internal static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine("[" + type + "] " + text);
		}
	}
}
