namespace TaldeDex.Internal
{
	/// <summary>
	/// One ad network (AdColony, Chartboost, Vungle, InMobi...). AdNetwork picks a driver by name
	/// for each placement.
	/// </summary>
	public interface IAdNetworkDriver
	{
		string GetName();

		void Init();

		/// <summary>
		/// Called once per placement after Init, so the network can prepare an ad for it.
		/// </summary>
		void InitPlacement(string placement, bool rewarded);

		bool IsAdReady(string placement, bool rewarded);

		/// <summary>
		/// True when the ad starts; the platform then reports it through PlatformServices.
		/// </summary>
		bool ShowAd(string placement, bool rewarded);
	}
}
