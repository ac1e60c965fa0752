namespace TaldeDex.Internal
{
	/// <summary>
	/// No install attribution on this platform, so no campaign brought the player.
	/// </summary>
	class CampaignReceiverNull : ICampaignReceiver
	{
		public Campaign[] GetCampaigns()
		{
			return new Campaign[0];
		}
	}
}
