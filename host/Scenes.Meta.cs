// The meta jobs' field choices (settings, sharing, replays, rating, analytics, credits): see Scenes.cs.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void MetaWiring()
	{
		// The upgrade screen's analytics name is given when it is made (MakeUpgradeScreen pushes it).
		Wiring.Set(typeof(AnalyticsScreen), "dynamicScreen", () => true);
		// The console's "disable timers" flag is off in the scene: the timers run as the store sets them.
		Wiring.Set(typeof(LocalOverrideParams), "disableTimers", () => false);
		// The replay buttons that the game-over screen and the end of a zone show.
		Wiring.Set(typeof(GameOverScreen), "everyplayButtons", Wiring.Child(typeof(EveryPlayButtons)));
		Wiring.Set(typeof(EndLevelTransition), "everyplayButtons", Wiring.Child(typeof(EveryPlayButtons)));
		// The settings screen's credits: a line (a Text) for each line of the credits text.
		Wiring.Set(typeof(Credits), "creditsLineTemplate", Wiring.Child(typeof(Text), typeof(CreditsLine)));
		Wiring.Set(typeof(Credits), "creditsText", () => {
			using (StreamReader reader = new StreamReader(typeof(Credits).Assembly.GetManifestResourceStream("credits.txt"))) {
				return new TextAsset(reader.ReadToEnd());
			}
		});
		Wiring.Set(typeof(CreditsLine), "lifeTime", () => 10f);
		// A line shows whole over its life; the angle stays 0.
		foreach (string curve in new[] { "xScaleCurve", "yScaleCurve", "alphaCurve" }) {
			Wiring.Set(typeof(CreditsLine), curve, () => AnimationCurve.Linear(0f, 1f, 1f, 1f));
		}
	}

	// The credits' speed slider, from normal speed (1) to four times.
	static void CreditsSpeed(Credits credits)
	{
		Slider speed = UiChild(credits.gameObject, "CreditsSpeed", typeof(Slider)).GetComponent<Slider>();
		SetField(speed, "m_MinValue", 1f);
		SetField(speed, "m_MaxValue", 4f);
		SetField(speed, "m_Value", 1f);
		speed.onValueChanged.AddPersistentListener(credits.SetTimeScaler);
	}

	// The meta objects of the main menu (the share button) and of the album (its analytics and the
	// share offer after a paste), under the scene's canvas.
	static void MetaObjects(GameObject canvas, bool album)
	{
		if (album) {
			UiChild(canvas, "GamePlayAnalytics", typeof(GamePlayAnalytics));
			UiChild(canvas, "ViralPackShareListener", typeof(ViralPackShareListener));
		} else {
			UiChild(canvas, "ViralButton", typeof(Button), typeof(ViralButton));
		}
	}
}
