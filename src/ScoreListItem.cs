/*
 * One leaderboard row that switches between its full and empty layouts depending on whether it
 * holds a score. SetData fills the name, the score and the self and first-place markers. Update
 * shows the player picture once the score carries one and hides it again if the picture goes away.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;
public class ScoreListItem : MonoBehaviour
{
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text rankText;

	[SerializeField]
	private Text rankEmpty;

	[SerializeField]
	private Text scoreText;

	[SerializeField]
	private Image imageSelf;

	[SerializeField]
	private Image imageFirst;

	[SerializeField]
	private RawImage playerPhoto;

	[SerializeField]
	private GameObject Empty;

	[SerializeField]
	private GameObject Full;

	public PlayerScore? playableScore
	{
		get;
		private set;
	}

	private void Start()
	{
		CheckActive();
	}

	public void SetData(PlayerScore? playableScore)
	{
		this.playableScore = playableScore;
		if (playableScore.HasValue)
		{
			nameText.text = playableScore.Value.name;
			scoreText.text = playableScore.Value.score.ToString();
			imageSelf.enabled = playableScore.Value.self;
			imageFirst.enabled = playableScore.Value.rank == 1;
			// The photo starts hidden, and Update turns it on once a picture is present.
			playerPhoto.enabled = false;
		}
		CheckActive();
	}

	private void Update()
	{
		if (playerPhoto.enabled)
		{
			if (!playableScore.HasValue || playableScore.Value.picture == null)
			{
				playerPhoto.enabled = false;
			}
		}
		else if (playableScore.HasValue && playableScore.Value.picture != null)
		{
			playerPhoto.enabled = true;
			playerPhoto.texture = playableScore.Value.picture;
		}
	}

	public void SetRank(int rank)
	{
		// Replaces the first-place marker set by SetData, so row position decides it.
		imageFirst.enabled = (rank == 1);
		rankText.text = rank.ToString();
		rankEmpty.text = rank.ToString();
		base.gameObject.name = rank.ToString("0");
	}

	private void CheckActive()
	{
		Full.SetActive(playableScore.HasValue);
		Empty.SetActive(!playableScore.HasValue);
	}

	/// <summary>
	/// Clears only the texts and markers; playableScore and the full or empty layout stay as they
	/// were.
	/// </summary>
	public void Clear()
	{
		nameText.text = string.Empty;
		rankText.text = string.Empty;
		scoreText.text = string.Empty;
		imageSelf.enabled = false;
		imageFirst.enabled = false;
	}
}
