// The start's stand-in for the player's hands: what a tap on the screen or a key would reach.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class Player
{
	// The main menu is up: the Main scene is active and its floyd selector idle and shown.
	public static bool MainMenuReady()
	{
		FloydSelector selector = Singleton<FloydSelector>.GetInstance();
		return selector != null && selector.state == FloydSelector.State.Idle && selector.GetComponentInParent<CanvasGroup>().alpha > 0f
			&& UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main";
	}

	// The selector's bubble of that floyd.
	public static FloydSelection Bubble(AvatarSpawner.FloydKind floyd)
	{
		foreach (FloydSelection selection in Singleton<FloydSelector>.GetInstance().GetComponentsInChildren<FloydSelection>()) {
			if (selection.floyd == floyd) {
				return selection;
			}
		}
		return null;
	}

	// Picks a floyd in the selector as the player does: turns the carousel one bubble at a time
	// until that floyd is in the centre, then taps play (SelectCurrent). Call it each frame until it
	// answers true: the floyd was selected, or it can't be (it isn't awake).
	public static bool StartRun(AvatarSpawner.FloydKind floyd)
	{
		FloydSelector selector = Singleton<FloydSelector>.GetInstance();
		FloydSelection bubble = Bubble(floyd);
		if (bubble == null || !bubble.IsAvailable()) {
			Console.WriteLine("[Player] " + floyd + " can't play: " + (bubble == null ? "no bubble" : bubble.state.ToString()));
			return true;
		}
		if (selector.currentSelected != bubble || Mathf.Abs(bubble.transform.localPosition.x) > 1f) {
			// One step of the carousel at a time, once it has settled.
			if (Mathf.Abs(selector.currentSelected.transform.localPosition.x) <= 1f) {
				selector.SetFallToRelative(1);
			}
			return false;
		}
		Console.WriteLine("[Player] plays " + floyd);
		selector.SelectCurrent();
		return true;
	}

	// The main menu's popups, in turn as the game shows them: the player claims the daily gift and
	// turns down offers, a frame after they show. True while one is up.
	public static bool AnswerPopups()
	{
		DailyGiftController gift = UnityEngine.Object.FindObjectOfType<DailyGiftController>();
		if (gift != null) {
			if (!seen.Add(gift) && answered.Add(gift)) {
				Console.WriteLine("[Player] claims the daily gift");
				gift.ClaimButton();
			}
			return true;
		}
		GenericPromoScreen offer = UnityEngine.Object.FindObjectOfType<GenericPromoScreen>();
		if (offer != null) {
			if (!seen.Add(offer) && answered.Add(offer)) {
				Console.WriteLine("[Player] turns down the offer");
				offer.Cancel();
			}
			return true;
		}
		return false;
	}

	static readonly HashSet<Component> seen = new HashSet<Component>(), answered = new HashSet<Component>();

	// After the main tutorial, play first asks for the world: the player takes the one shown.
	public static void ChooseWorld()
	{
		WorldSelectorScreen worlds = UnityEngine.Object.FindObjectOfType<WorldSelectorScreen>();
		if (worlds != null) {
			Console.WriteLine("[Player] takes the world shown");
			worlds.Select();
		}
	}

	static int goTappedLevel = -1;

	// In a tutorial zone the first floyd waits behind the tutorial sign, time stopped, until the
	// player taps it (its button calls GoSign.ShowGoSign(true)). Taps it once per zone; true if so.
	public static bool TapTutorialSign()
	{
		LevelInfo level = Singleton<LevelInfo>.GetInstance();
		if (Time.timeScale == 0f && level.InTutorial() && AvatarSpawner.lastAvatarSpawned == 1 && goTappedLevel != level.GetLevelNbr()) {
			goTappedLevel = level.GetLevelNbr();
			Console.WriteLine("[Player] taps the tutorial sign");
			Singleton<GoSign>.GetInstance().ShowGoSign(true);
			return true;
		}
		return false;
	}

	// During a run: taps the tutorial sign away and walks forward (the shooting cone fires at what
	// comes); before an awakened end ball or a boss it stops and fires power shots, the fire button
	// held until charged, then let go.
	public static void Act(int frame)
	{
		TapTutorialSign();
		bool target = UnityEngine.Object.FindObjectOfType<BossLife>() != null;
		foreach (EndBall ball in UnityEngine.Object.FindObjectsOfType<EndBall>()) {
			target |= ball.GetComponent<Collider>().enabled;
		}
		InputState.SetAxis(PlayerInput.VERTICAL_AXIS, target ? 0f : 1f);
		InputState.SetButton(PlayerInput.FIRE_BTN, target && frame % 40 < 30);
	}
}
