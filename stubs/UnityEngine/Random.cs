// Stands in for the Unity engine: UnityEngine.Random. One generator for the process, seeded with a
// fixed number so that runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random generator = new System.Random(0);

		// 0..1, both ends included.
		public static float value
		{
			get { return generator.Next(0, 16777217) / 16777216f; }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min..max-1; with min > max, max+1..min.
		public static int Range(int min, int max)
		{
			if (min < max) return min + generator.Next(max - min);
			if (min > max) return min - generator.Next(min - max);
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
		}
	}
}
