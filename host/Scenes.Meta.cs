// The meta jobs' field choices (settings, sharing, replays, rating, analytics, credits): see Scenes.cs.
public static partial class Scenes
{
	static partial void MetaWiring()
	{
		// The upgrade screen's analytics name is given when it is made (MakeUpgradeScreen pushes it).
		Wiring.Set(typeof(AnalyticsScreen), "dynamicScreen", () => true);
	}
}
