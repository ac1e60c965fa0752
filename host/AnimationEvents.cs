// The animation events that the game's clips would fire. No clips exist here (the engine's Animator
// only keeps parameters), so this part of the engine, kept with the services object in every scene,
// calls them when a clip of ClipLength would reach them, as the engine would.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	// How long each clip plays before its event, in real seconds.
	public const float ClipLength = 0.5f;

	class Clip
	{
		public float start;
		public int events;
	}

	static readonly int PreBattle = Animator.StringToHash("PreBattlerAnimation");
	static readonly int Fight = Animator.StringToHash("Fight");

	readonly Dictionary<Component, Clip> playing = new Dictionary<Component, Clip>();

	void LateUpdate()
	{
		// The scene transition's clip: at its end the screen reports the transition ready.
		GameObject transition = PreSceneTransitionScreen.PreTransitionScreenGO;
		if (transition != null && Due(transition.GetComponent<PreSceneTransitionScreen>()) == 1) {
			transition.GetComponent<PreSceneTransitionScreen>().AnimationReady();
		}

		// A new floyd's reveal overlay: its clip splashes the bubble, then ends the overlay.
		NewFloydOverlay overlay = FindObjectOfType<NewFloydOverlay>();
		if (overlay != null) {
			switch (Due(overlay)) {
			case 1: overlay.NewFloydSplash(); break;
			case 2: overlay.NewFloydOverlayReady(); break;
			}
		}

		// The game-over screen's clip: once its blind pack has opened, the screen shows the replay buttons.
		GameOverScreen gameOver = FindObjectOfType<GameOverScreen>();
		if (gameOver != null && Due(gameOver) == 1) {
			typeof(GameOverScreen).GetMethod("BlindPackOpened", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gameOver, null);
		}

		// A boss's pre-battle clip: at its end the handler's animator moves on to the fight.
		foreach (BossHandler boss in FindObjectsOfType<BossHandler>()) {
			Animator animator = boss.GetComponent<Animator>();
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != PreBattle) {
				playing.Remove(animator);
			} else if (Due(animator) == 1) {
				animator.Play(Fight);
			}
		}

		// A boss's death effect: its clip's event drops the boss's loot.
		foreach (BossDrop drop in FindObjectsOfType<BossDrop>()) {
			if (Due(drop) == 1) {
				drop.Drop();
			}
		}

		// Clips end with their object.
		List<Component> ended = new List<Component>();
		foreach (Component c in playing.Keys) {
			if (c == null || !c.gameObject.activeInHierarchy) {
				ended.Add(c);
			}
		}
		foreach (Component c in ended) {
			playing.Remove(c);
		}
	}

	// The number of the event that the clip of this object reaches now (1, 2, ...), or 0.
	int Due(Component owner)
	{
		Clip clip;
		if (!playing.TryGetValue(owner, out clip)) {
			playing[owner] = new Clip { start = Time.unscaledTime };
			return 0;
		}
		if (Time.unscaledTime - clip.start >= (clip.events + 1) * ClipLength) {
			return ++clip.events;
		}
		return 0;
	}
}
