/*
 * Chooses the graphics asset variant for the device. It returns "hd" when memory sizes and an
 * OpenGL ES 3 device pass IsHD, and otherwise "sd-" followed by the first supported texture
 * compression.
 */
using UnityEngine;
using TaldeDex;

public class QualitySelector : MonoBehaviour, IQualitySelector {

	private const string HD = "hd";
	private const string SD = "sd";
	private enum TextureCompression {
		DXT,
		PVRTC, 
		ATC,
		NOT_SUPPORTED
	}

	string IQualitySelector.GetGraphicsVariant() {
		// The + binds tighter than ?:, so an HD device gets plain "hd" and any other gets a string
		// such as "sd-pvr".
		return IsHD()? HD : SD + "-" + GetSupportedCompression();
	}

	public static bool IsHD() {
		return SystemInfo.systemMemorySize > 880 && SystemInfo.graphicsMemorySize > 300
			&& SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3;
	}
	
	private string GetSupportedCompression() {
		bool isDXTSupported = false;
		bool isPVRTCSupported = false;
		bool isATCSupported = false;
		
		
		//PVRTC
		isPVRTCSupported |= SystemInfo.SupportsTextureFormat (TextureFormat.PVRTC_RGBA2);
		isPVRTCSupported |= SystemInfo.SupportsTextureFormat (TextureFormat.PVRTC_RGBA4);
		//DXT
		isDXTSupported |= SystemInfo.SupportsTextureFormat (TextureFormat.DXT1);
		isDXTSupported |= SystemInfo.SupportsTextureFormat (TextureFormat.DXT5);
		//ATC
		isATCSupported |= SystemInfo.SupportsTextureFormat (TextureFormat.ATC_RGBA8);
		
		// Formats are checked in the order PVRTC, DXT, ATC, and the first supported one wins. A
		// device supporting none still gets "atc" after the error log.
		if (isPVRTCSupported) {
			return "pvr";
		} else if (isDXTSupported) {
			return "dxt";
		} else if (isATCSupported) {
			return "atc";
		} else {
			Debug.LogError("No texture compression supported, defaulting to ATC: " + SystemInfo.graphicsDeviceName);
			return  "atc";
		}
	}	
}
