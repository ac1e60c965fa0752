using System;
using System.Text;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Handles encoding and decoding of random seeds. The seeds generate a code that needs to be 
	/// input when loading a game to produce the same random numbers that were provided by the seed used in
	/// the current game.
	/// </summary>
	public class RandomSeedEncoder
	{
		/// <summary>
		/// These characters are used to generate the final code represented with these characters
		/// </summary>
	    private static char[] encodeChars = new char[]{'2','3','4','6','7','8','9','A',
			'B','C','D','E','F','G','H','J','K','M','N','P','Q','R','T','W','X','Y','Z'};

		/// <summary>
		/// Base 27, one per entry in encodeChars.
		/// </summary>
		static int targetBase = encodeChars.Length;
		/// <summary>
		/// 'L' is not among encodeChars, so it can never appear inside an encoded number and always
		/// splits the parts cleanly.
		/// </summary>
		static char separatorChar = 'L';
		int seed;
		int version;
		int level;
		
		/// <summary>
		/// Creates a encoder with provided version and level
		/// The seed is automatically determined from System time
		/// </summary>
		/// <param name="version">Game Version</param>
		/// <param name="level">Game Level</param>
		public RandomSeedEncoder(int version, int level)
		{
	        // Only the low 32 bits of the ticks are kept. Math.Abs throws on int.MinValue, and the
	        // result is never negative otherwise.
	        seed = Math.Abs((int)DateTime.Now.Ticks);
			this.version = version;
			this.level = level;

		}
		/// <summary>
		/// Gets the seed
		/// </summary>
		/// <value>The seed</value>
		public int Seed
		{
			get { return seed; }
			private set {}
		}
		/// <summary>
		/// Gets the version
		/// </summary>
		/// <value>The version</value>
		public int Version
		{
			get { return version; }
			private set {}
		}
		/// <summary>
		/// Gets the level
		/// </summary>
		/// <value>The level</value>
		public int Level
		{
			get { return level; }
			private set {}
		}
		public override string ToString ()
		{
			return string.Format ("[RandomSeedEncoder version={0}, seed={1}, level={2}]", version, seed, level);
		}
		
		/// <summary>
		/// Encodes the version, level and seed into a code that can be used by the user in the future
		/// to create a new game with the same random numbers with same seed as now
		/// </summary>
		/// <returns>The Encoded code</returns>
		public string GetCode() {
			// Code layout is version L level L seed, each part written least significant digit
			// first. Example: version 1, level 30 gives "3L42L..." since 30 = 3*27 + 3 and digits
			// 3, 1 map to '4', '3'.
			var str = new StringBuilder();
			IntToString(version, str);
			str.Append(separatorChar);
			IntToString(level, str);
			str.Append(separatorChar);
			IntToString(seed, str);
			return str.ToString();
		}
		
		/// <summary>
		/// Sets the version, level and seed from the code
		/// </summary>
		/// <returns><c>true</c> if the code was valid, <c>false</c> otherwise.</returns>
		/// <param name="code">Code</param>
		public bool SetCode(string code) {
			// Upper-casing makes entry case-insensitive. Exactly three parts are required, so an
			// extra or missing separator fails.
			var items = code.ToUpper().Split(separatorChar);
			if (items.Length !=3) {
				return false;
			}
			// Fields are assigned before validation, so a code that fails partway still leaves
			// earlier parts overwritten.
			version = StringToInt(items[0]);
			if (version == -1) {
				return false;
			}
			level = StringToInt(items[1]);
			if (level == -1) {
				return false;
			}
			seed = StringToInt(items[2]);
			if (seed == -1) {
				return false;
			}			
			return true;
		}
			
		/// <summary>
		/// Forces the seed to be a specific value, overriding the value automatically created
		/// by the constructor. This is not recommended except for debugging or testing 
		/// </summary>
		/// <param name="seed">Seed.</param>
		public void ForceSeed(int seed) {
			this.seed = seed;
		}
		
		/// <summary>
		/// The do-while writes at least one digit, so 0 encodes as "2". A negative value would give
		/// a negative index, and ForceSeed can set one.
		/// </summary>
		private void IntToString(int value, StringBuilder str) {
			do {
				str.Append(encodeChars[value % targetBase]);
				value = value / targetBase;
			} while (value > 0);
		}
	
	/// <summary>
	/// Reads digits least significant first, mirroring IntToString. An empty part yields 0, and too
	/// many digits overflow int without an error.
	/// </summary>
	private int StringToInt(string str) {
		int value = 0, i=0;
		foreach (var c in str) {
			var digit = CharToDigit(c);
			if (digit == -1) {
				return -1;
			}
			value += digit * (int)Math.Pow(targetBase, i++);				
		}
		return value;
	}
			
	/// <summary>
	/// Linear lookup; -1 marks a character outside the alphabet, such as 'O', '1' or 'L'.
	/// </summary>
	private int CharToDigit(char c) {
		for (int i=0; i<encodeChars.Length; i++) {
			if (encodeChars[i] == c) {
				return i;
			}
		}		
		return -1;
	}
 } 
}
