namespace TaldeDex.Internal
{
	/// <summary>
	/// No InMobi on this platform: no ad is ever ready.
	/// </summary>
	class InMobiNull : IInMobi
	{
		public void Init()
		{
		}

		public bool PlayRegularAd(string placement)
		{
			return true;
		}

		public bool PlayRewardedAd(string placement)
		{
			return true;
		}

		public void CacheRegularAd(string placement)
		{
		}

		public void CacheRewardedAd(string placement)
		{
		}

		public bool IsRegularAdReady(string placement)
		{
			return false;
		}

		public bool IsRewardedAdReady(string placement)
		{
			return false;
		}
	}
}
