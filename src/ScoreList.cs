/*
 * Keeps every known player score in a list sorted highest first and draws the top five into five
 * rows. The player's own all-time best is added at Start. Entries are merged by name, or when both
 * are self, and the merge keeps the higher score. Display refresh is deferred to Update through a
 * flag. The last row is reserved for the player's own entry if it did not appear in the first
 * four.
 */
using TaldeDex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ScoreList : MonoBehaviour
{
	public const int SCORE_LIST_LENGHT = 5;

	[SerializeField]
	private ScoreListItem scoreListItemPrefab;

	[SerializeField]
	private Transform listParent;

	public Text marquesineLabel;

	[SerializeField]
	private GameObject missedLabel;

	private const string YOU = "YOU";

	/// <summary>
	/// Five fixed display rows, created in Start.
	/// </summary>
	private ScoreListItem[] scoreItems = new ScoreListItem[5];

	private List<PlayerScore> allScoresList = new List<PlayerScore>();

	private bool updateList;

	private void Start()
	{
		for (int i = 0; i < scoreItems.Length; i++)
		{
			scoreItems[i] = InstanciateScoreListItem();
		}
		AddSelfScore();
		UpdateList();
	}

	private void AddSelfScore()
	{
		PlayerScore score = default(PlayerScore);
		score.rank = 1;
		score.name = Services.GetInstance().GetI18NSupport().LocalizeString(YOU);
		score.score = Singleton<GamePlayStats>.GetInstance().AllTimeBestScore;
		score.self = true;
		score.picture = null;
		Add(score);
	}

	private void Update()
	{
		if (updateList)
		{
			UpdateList();
			updateList = false;
		}
	}

	public void Clear()
	{
		allScoresList.Clear();
		ScoreListItem[] array = scoreItems;
		foreach (ScoreListItem scoreListItem in array)
		{
			scoreListItem.Clear();
		}
	}

	public void AddRange(PlayerScore[] scores)
	{
		for (int i = 0; i < scores.Length; i++)
		{
			Add(scores[i]);
		}
		// Add overwrites the flag for each score, so it is set again here to refresh after the
		// whole batch.
		updateList = true;
	}

	public void Add(PlayerScore score)
	{
		updateList = AddOrReplace(score);
	}

	private bool AddOrReplace(PlayerScore score)
	{
		for (int i = 0; i < allScoresList.Count; i++)
		{
			PlayerScore value = allScoresList[i];
			// Two self entries, or two entries with the same name, count as the same player.
			bool flag = (score.self && value.self) || score.name == value.name;
			if (flag)
			{
				if (score.picture != null)
				{
					value.picture = score.picture;
				}
				value.name = score.name;
				allScoresList[i] = value;
				// Only a higher score moves the entry: a stored 300 and a new 450 remove the old
				// entry and reinsert at 450, while a new 200 only updates the name and picture.
				if (score.score > value.score)
				{
					allScoresList.RemoveAt(i);
					SortedInsert(score);
					return true;
				}
				return false;
			}
		}
		SortedInsert(score);
		return true;
	}

	private void SortedInsert(PlayerScore score)
	{
		for (int i = 0; i < allScoresList.Count; i++)
		{
			// The strict comparison places a new score after any existing equal scores.
			if (score.score > allScoresList[i].score)
			{
				allScoresList.Insert(i, score);
				return;
			}
		}
		allScoresList.Add(score);
	}

	private void UpdateList()
	{
		bool flag = false;
		for (int i = 0; i < 5; i++)
		{
			if (i < allScoresList.Count)
			{
				// Example: if self ranks 7th, rows 1-4 show the top four scores and row 5 shows
				// the self entry instead of the 5th score.
				if (i != 4 || flag)
				{
					scoreItems[i].SetData(allScoresList[i]);
					if (!flag)
					{
						flag = allScoresList[i].self;
					}
				}
				else
				{
					scoreItems[i].SetData(FindFirsSelfScore(allScoresList[i]));
				}
			}
			else
			{
				scoreItems[i].SetData(null);
			}
			// Ranks follow row position, not the stored rank field.
			scoreItems[i].SetRank(i + 1);
		}
	}

	private PlayerScore FindFirsSelfScore(PlayerScore defaultScore)
	{
		foreach (PlayerScore allScores in allScoresList)
		{
			if (allScores.self)
			{
				return allScores;
			}
		}
		// Falls back to the given score when no self entry exists.
		return defaultScore;
	}

	private ScoreListItem InstanciateScoreListItem()
	{
		ScoreListItem scoreListItem = Object.Instantiate(scoreListItemPrefab);
		Services.GetInstance().GetI18NSupport().LocalizeGameObject(scoreListItem.gameObject);
		scoreListItem.transform.SetParent(listParent);
		scoreListItem.transform.localPosition = Vector3.zero;
		scoreListItem.transform.localRotation = Quaternion.identity;
		scoreListItem.transform.localScale = Vector3.one;
		return scoreListItem;
	}

	public void ActivateMissed()
	{
		missedLabel.SetActive(true);
	}
}
