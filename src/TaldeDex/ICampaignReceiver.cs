namespace TaldeDex
{
	/// <summary>
	/// Source of the attribution campaigns that brought this install.
	/// </summary>
	public interface ICampaignReceiver
	{
		Campaign[] GetCampaigns();
	}
}
