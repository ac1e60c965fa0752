using System;
using TaldeDex.Internal;

namespace TaldeDex
{
	/// <summary>
	/// Seeded random numbers for level generation. The seed travels in a code from
	/// RandomSeedEncoder, so the same code gives the same numbers in the same order.
	/// </summary>
	public class RandomGenerator
	{
		RandomSeedEncoder encoder;
		Random random;

		public RandomGenerator(int version, int level)
		{
			encoder = new RandomSeedEncoder(version, level);
			random = new Random(encoder.Seed);
		}

		/// <summary>
		/// Takes version, level and seed from the code and restarts the sequence from that seed.
		/// Returns false, keeping the current sequence, if the code is invalid.
		/// </summary>
		public bool SetSeedCode(string code)
		{
			if (!encoder.SetCode(code))
				return false;
			random = new Random(encoder.Seed);
			return true;
		}

		public string GetSeedCode()
		{
			return encoder.GetCode();
		}

		public int SeedLevel
		{
			get { return encoder.Level; }
		}

		public void ForceSeed(int seed)
		{
			encoder.ForceSeed(seed);
			random = new Random(seed);
		}

		/// <summary>
		/// A number from 0 up to 1.
		/// </summary>
		public float value
		{
			get { return (float)random.NextDouble(); }
		}

		/// <summary>
		/// An int from min up to, but not including, max.
		/// </summary>
		public int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}
}
