namespace TaldeDex.Internal
{
	/// <summary>
	/// Drivers for a machine with no phone platform (editor, desktop): every service is its null
	/// driver, so nothing is bought, signed in, shown or sent.
	/// </summary>
	class NullPlatformFactory : IPlatformFactory
	{
		public IStoreImpl NewStore() { return new StoreNull(); }
		public IGoogleAnalytics NewGoogleAnalytics() { return new GoogleAnalyticsNull(); }
		public IFirebase NewFirebase() { return new FirebaseNull(); }
		public IGameServicesInternal NewGameServices() { return new GameServicesNull(); }
		public IGameAnalytics NewGameAnalytics() { return new GameAnalyticsNull(); }
		public IAdColony NewAdColony() { return new AdColonyNull(); }
		public IChartboost NewChartboost() { return new ChartboostNull(); }
		public IVungle NewVungle() { return new VungleNull(); }
		public IAppsFlyer NewAppsFlyer() { return new AppsFlyerNull(); }
		public IInMobi NewInMobi() { return new InMobiNull(); }
		public IGoogleTagManager NewGoogleTagManager() { return new GoogleTagManagerNull(); }
		public IMediaSharePlatform NewMediaShare() { return new MediaSharePlatformNull(); }
		public IFacebookInternal NewFacebook() { return new FacebookNull(); }
		public IHardware NewHardware() { return new HardwareNull(); }
		public INotifications NewNotifications() { return new NotificationsNull(); }
	}
}
