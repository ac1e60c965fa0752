/*
 * Shows the best score, starting from the stored maximum and raising it when a higher current
 * score is passed in.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class BestScore : MonoBehaviour {

	[SerializeField] private Text scoreLabel;

	private int maxScore;

	// Use this for initialization
	void Start () {
		maxScore = Services.GetInstance().GetGameMetrics().GetMaxScoreAchieved();
		
		scoreLabel.text = maxScore.ToString();
	}

	/// <summary>
	/// An equal or lower score changes nothing, and a higher one only updates the local value and
	/// the label.
	/// </summary>
	public void UpdateBestScore(int currentScore) {
		if(currentScore > maxScore) {
			maxScore = currentScore;
			
			scoreLabel.text = maxScore.ToString();
		}
	}
}
