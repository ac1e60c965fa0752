using UnityEngine;

namespace TaldeDex
{
	/// <summary>
	/// One leaderboard row; self marks the signed-in player and picture may be null.
	/// </summary>
	public struct PlayerScore
	{
		public int rank;
		public string name;
		public int score;
		public bool self;
		public Texture2D picture;
	}
}
