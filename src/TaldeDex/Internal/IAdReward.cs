namespace TaldeDex.Internal
{
	/// <summary>
	/// What a rewarded placement gives once its video was watched (AdNetwork.CollectReward).
	/// </summary>
	public interface IAdReward
	{
		void InformReward(Store store, string network);

		string getSku();
	}
}
