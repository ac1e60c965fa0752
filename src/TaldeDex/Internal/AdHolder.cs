/*
 * Wraps the outcome of an ad request: the parameterless constructor yields a holder that shows
 * nothing, while the full constructor keeps the chosen driver, placement and network, so Show can
 * report the attempt to analytics and ask the placement to display the ad.
 */
using System.Xml.Serialization;


namespace TaldeDex.Internal
{
	public class AdHolder : IAdHolder
	{
		private bool willShowAd = false;
		private IAdNetworkDriver driver = null;
		private AdPlacement placement = null;
		private AdNetwork adNetwork = null;
        private Analytics analytics = null;

		public AdHolder()
		{
			willShowAd = false;
		}

		public AdHolder(IAdNetworkDriver driver, AdPlacement placement, AdNetwork adNetwork, Analytics analytics)
		{
			willShowAd = true;
			this.driver = driver;
			this.placement = placement;
			this.adNetwork = adNetwork;
		    this.analytics = analytics;
		}

		public bool WillShow()
		{
			return willShowAd;
		}

		public void Show()
		{
			if (willShowAd)
			{
				Log.d("===============================> SHOWING AD!!!! <===========================");
                // Records the display attempt under the driver's name before the placement is
                // asked to show.
                analytics.AdNetworkTryDisplay(driver.GetName());
                if (placement.ShowAd(driver, adNetwork))
				{
				}
			}
		}
	}
}
