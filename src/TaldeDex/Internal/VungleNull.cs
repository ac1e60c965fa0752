/*
 * IVungle implementation where ads are never reported ready, yet play requests return true.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
	class VungleNull : IVungle
	{
		public void Init ()
		{
		}

		/// <summary>
		/// Returns true without showing anything, even though IsAdReady returns false.
		/// </summary>
		public bool PlayAd (string placement)
		{
			return true;
		}

		public bool PlayIncentivizedAd (string placement)
		{
			return true;
		}

		public bool IsAdReady (string placement)
		{
			return false;
		}

		public bool IsIncentivizedAdReady (string placement)
		{
			return false;
		}
	}
}
