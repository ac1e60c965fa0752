/*
 * Singleton holding the running score and per-level score as ProtectedInt, shown as zero-padded
 * text and passed to BestScore. Gained points add to both, a new level zeroes the level score, and
 * returning to the main menu zeroes both.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreBag : Singleton<ScoreBag> {
	public const string FB_LEADERBOARD = "leaderboard.facebook";

	private BestScore bestScore;
	private ProtectedInt score;
	private Services services;
	private ProtectedInt levelScore;
	private Text label;
	private char pad = '0';

	public int Score {
		get {
			return this.score.Get();
		}
		// The setter is the only path that refreshes the label, so level score changes alone do
		// not redraw it.
		set {
			this.score.Set(value);
			this.UpdateScore();
		}
	}

	public int LevelScore {
		get {
			return this.levelScore;
		}
	}

	public void Start() {
		this.score = new ProtectedInt(0);
		this.levelScore = new ProtectedInt();
		this.label = this.GetComponent<Text>();
		this.services = Services.GetInstance();

        this.bestScore = FindObjectOfType<BestScore>();

		EventDispatcher.onScoreGained += this.OnScoreGained;
		EventDispatcher.onGameOverToMainMenu += this.OnMainMenu;
		EventDispatcher.onNewLevel += this.OnNewLevel;

		this.UpdateScore();
	}

	/// <summary>
	/// Detaches from the static events before the base singleton cleanup.
	/// </summary>
	protected override void OnDestroy() {
		EventDispatcher.onScoreGained -= this.OnScoreGained;
		EventDispatcher.onGameOverToMainMenu -= this.OnMainMenu;
		EventDispatcher.onNewLevel -= this.OnNewLevel;

		base.OnDestroy();
	}

	private void UpdateScore() {
		// Pads to seven digits: 1234 shows as "0001234".
		this.label.text = this.Score.ToString().PadLeft(7, this.pad);
		this.bestScore.UpdateBestScore(Score);
	}

	private void OnScoreGained(int s) {
		this.Score += s;
		this.levelScore += s;
	}

	private void OnMainMenu() {
		this.score = new ProtectedInt(0);
		this.levelScore = 0;
		this.UpdateScore();
	}
	public void AskPermission() {
        IFacebook fb = services.GetFacebook();
        fb.AskPublishPermissions();
	}

	private void OnNewLevel() {
		this.levelScore = 0;
	}

	public delegate void PermissionCallback();
}
