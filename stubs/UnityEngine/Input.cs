// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Input and its types. There is no device: the state is what the host or a test sets
// through UnityStandIn.InputState; "Down"/"Up" flags last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> s_Buttons = new HashSet<string>();
		internal static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
		internal static readonly HashSet<string> s_ButtonsUp = new HashSet<string>();
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<int> s_MouseButtons = new HashSet<int>();
		internal static Touch[] s_Touches = new Touch[0];
		internal static Vector3 s_Acceleration;
		internal static DeviceOrientation s_DeviceOrientation;
		private static readonly Gyroscope s_Gyro = new Gyroscope();

		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws an ArgumentException for a
		/// name that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>
		/// A button that was never set reads as not held here, and GetButtonDown and GetButtonUp
		/// likewise answer false, while Unity throws an ArgumentException for a button name that is
		/// not set up in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return s_Buttons.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return s_ButtonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return s_ButtonsUp.Contains(buttonName);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_MouseButtons.Contains(button);
		}

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static Gyroscope gyro { get { return s_Gyro; } }

		public static Vector3 acceleration { get { return s_Acceleration; } }

		public static DeviceOrientation deviceOrientation { get { return s_DeviceOrientation; } }

		internal static void EndFrame()
		{
			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
			s_KeysDown.Clear();
		}

		internal static void Reset()
		{
			s_Axes.Clear();
			s_Buttons.Clear();
			EndFrame();
			s_Keys.Clear();
			s_MouseButtons.Clear();
			s_Touches = new Touch[0];
			s_Acceleration = Vector3.zero;
			s_DeviceOrientation = DeviceOrientation.Unknown;
			s_Gyro.m_Enabled = false;
			s_Gyro.m_Attitude = Quaternion.identity;
		}
	}

	public class Gyroscope
	{
		internal bool m_Enabled;
		internal Quaternion m_Attitude = Quaternion.identity;

		internal Gyroscope()
		{
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Quaternion attitude { get { return m_Attitude; } }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum TouchType
	{
		Direct = 0,
		Indirect = 1
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2
	}

	public enum KeyCode
	{
		Escape = 27,
		Alpha1 = 49
	}
}

namespace UnityStandIn
{
	using UnityEngine;

	// The input a host or a test feeds in. Presses and releases show as "Down"/"Up" until the end
	// of the next frame.
	public static class InputState
	{
		public static void SetAxis(string axisName, float value)
		{
			Input.s_Axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed && Input.s_Buttons.Add(buttonName))
				Input.s_ButtonsDown.Add(buttonName);
			else if (!pressed && Input.s_Buttons.Remove(buttonName))
				Input.s_ButtonsUp.Add(buttonName);
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && Input.s_Keys.Add(key))
				Input.s_KeysDown.Add(key);
			else if (!pressed)
				Input.s_Keys.Remove(key);
		}
	}
}
