namespace TaldeDex
{
	/// <summary>
	/// An install attribution campaign; invited is set when the player arrived through it.
	/// </summary>
	public class Campaign
	{
		public string campaignName;
		public bool invited;

		public bool WasInvited()
		{
			return invited;
		}
	}
}
