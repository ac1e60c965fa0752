// Stands in for the Unity engine: UnityEngine.Texture2D. A texture made in code is readable, starts
// transparent black, and, as in Unity, wraps coordinates (Repeat) when read.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		public Texture2D(int width, int height) : base(width, height)
		{
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return new Color();
			x %= width;
			if (x < 0) x += width;
			y %= height;
			if (y < 0) y += height;
			return pixels[y * width + x];
		}
	}
}
