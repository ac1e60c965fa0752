namespace TaldeDex
{
	public interface IAdNetwork
	{
		/// <summary>
		/// Never returns null: when no ad can be shown the holder's WillShow is false.
		/// </summary>
		IAdHolder RequestAd(string placementName);
	}
}
