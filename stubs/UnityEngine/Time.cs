// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Time. The clocks advance only by the step the host gives UnityStandIn.Engine.Tick;
// the wall clock is never read.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_RealtimeSinceStartup;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static float s_FixedTime;
		internal static bool s_InFixedStep;
		internal static int s_FrameCount;

		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }

		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float unscaledTime { get { return s_UnscaledTime; } }

		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float realtimeSinceStartup { get { return s_RealtimeSinceStartup; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_RealtimeSinceStartup = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FixedTime = 0f;
			s_InFixedStep = false;
			s_FrameCount = 0;
		}
	}
}
