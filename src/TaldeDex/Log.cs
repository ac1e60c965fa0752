namespace TaldeDex
{
	/// <summary>
	/// Framework log. The first argument is formatted with string.Format only when arguments
	/// follow it, so any object (a KeyValuePair, a placement) can be logged as it is.
	/// </summary>
	public static class Log
	{
		// Debug
		public static void d(object fmt, params object[] args)
		{
			UnityEngine.Debug.Log(Format(fmt, args));
		}

		// Info
		public static void i(object fmt, params object[] args)
		{
			UnityEngine.Debug.Log(Format(fmt, args));
		}

		// Warning
		public static void w(object fmt, params object[] args)
		{
			UnityEngine.Debug.LogWarning(Format(fmt, args));
		}

		// Error
		public static void e(object fmt, params object[] args)
		{
			UnityEngine.Debug.LogError(Format(fmt, args));
		}

		// Trace
		public static void t(object fmt, params object[] args)
		{
			UnityEngine.Debug.Log(Format(fmt, args));
		}

		static string Format(object fmt, object[] args)
		{
			string str = System.Convert.ToString(fmt);
			if (args == null || args.Length == 0)
				return str;
			return string.Format(str, args);
		}
	}
}
