namespace TaldeDex.Internal
{
	/// <summary>
	/// Gives count of a currency through Store.AdRewardGems. For gems it comes out of the gift
	/// batch, so nothing is given when the batch is short.
	/// </summary>
	public class AdRewardGems : IAdReward
	{
		private string sku;
		private string gemType;
		private int count;

		public AdRewardGems(string sku, string gemType, int count)
		{
			this.sku = sku;
			this.gemType = gemType;
			this.count = count;
		}

		public void InformReward(Store store, string network)
		{
			store.AdRewardGems(gemType, count, network);
		}

		public string getSku()
		{
			return sku;
		}
	}
}
