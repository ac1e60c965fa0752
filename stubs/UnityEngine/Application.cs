// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.Application, Screen and SystemInfo for a desktop player without a graphics device
// (as Unity's -nographics). The data folder and the platform are set through UnityStandIn.Engine.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

		public static RuntimePlatform platform { get { return Engine.Platform; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			// Only logs the address in this stub, unlike Unity, which opens it with the system's
			// browser or handler.
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		internal static int s_Width = 1080;
		internal static int s_Height = 1920;
		internal static float s_Dpi = 96f;

		public static int width { get { return s_Width; } }

		public static int height { get { return s_Height; } }

		public static float dpi { get { return s_Dpi; } }

		public static Resolution currentResolution
		{
			get
			{
				Resolution resolution = new Resolution();
				resolution.width = s_Width;
				resolution.height = s_Height;
				return resolution;
			}
		}

		/// <summary>
		/// fullscreen is ignored in this stub, unlike Unity, which also switches fullscreen mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}

	public enum TextureFormat
	{
		DXT1 = 10,
		DXT5 = 12,
		PVRTC_RGBA2 = 31,
		PVRTC_RGBA4 = 33,
		ATC_RGBA8 = 36
	}

	public static class SystemInfo
	{
		private static string s_DeviceUniqueIdentifier;

		// Desktop players take the DXT formats.
		public static bool SupportsTextureFormat(TextureFormat format)
		{
			return format == TextureFormat.DXT1 || format == TextureFormat.DXT5;
		}

		public static int graphicsMemorySize { get { return 0; } }

		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }

		public static string graphicsDeviceName { get { return "Null Device"; } }

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceUniqueIdentifier == null)
				{
					// Hashed from the machine name here, unlike Unity, which derives it from the
					// device's own identifiers.
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					s_DeviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_DeviceUniqueIdentifier;
			}
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		Null = 4,
		OpenGLES3 = 11
	}
}
