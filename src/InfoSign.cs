/*
 * Refreshes a sign showing the zone or boss label, the zone name and the avatar counts each time a
 * replay starts. If the level is still being generated, a coroutine checks again every 0.1 seconds
 * and then retries. After each refresh the sign's width grows with any zone label text beyond its
 * starting length.
 */
using TaldeDex;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class InfoSign : MonoBehaviour
{
	private const string tut_info = "TUTORIAL_INFO";

	[SerializeField]
	private Text zoneLabel;

	[SerializeField]
	private Text timesText;

	[SerializeField]
	private Text maxFloydsText;

	[SerializeField]
	private Text zoneName;

	[SerializeField]
	private string[] zoneNameL10nKeys;

	/// <summary>
	/// Extra width added for each character the zone label gains over its starting length.
	/// </summary>
	[SerializeField]
	private float charSize = 18f;

	private RectTransform rTransform;

	private const string ZONE_TEXT_ZONE = "ZONE";

	private const string ZONE_TEXT_BOSS = "BOSS";

	private float originalSize;

	private int textLength;

	private II18NSupport localization;

	private const string NUMBERS_FORMAT = "0";

	private void Awake()
	{
		EventDispatcher.onStartReplay += UpdateSign;
		rTransform = GetComponent<RectTransform>();
	}

	private void Start()
	{
		localization = Services.GetInstance().GetI18NSupport();
		// Width and label length are captured once here as the baseline that UpdateSize grows
		// from.
		originalSize = rTransform.rect.width;
		textLength = zoneLabel.text.Length;
	}

	private void OnDestroy()
	{
		EventDispatcher.onStartReplay -= UpdateSign;
	}

	private void UpdateSign()
	{
		if (Singleton<LevelInfo>.GetInstance().IsGeneratingLevel())
		{
			StartCoroutine(UpdateAfterLevelGeneration());
		}
		else
		{
			int num = AvatarSpawner.lastAvatarSpawned;
			if (Singleton<LevelInfo>.GetInstance().IsBossLevel())
			{
				zoneName.text = localization.LocalizeString(Singleton<LevelInfo>.GetInstance().GetBossName());
				zoneLabel.text = string.Format("{0} {1}", localization.LocalizeString(ZONE_TEXT_BOSS), Singleton<LevelInfo>.GetInstance().GetLevelLabelNumber());
			}
			else
			{
				// The level type indexes zoneNameL10nKeys directly, so the array needs an entry
				// for every level type value.
				zoneName.text = localization.LocalizeString(zoneNameL10nKeys[Singleton<LevelInfo>.GetInstance().GetLevelType()]);
				zoneLabel.text = string.Format("{0} {1}", localization.LocalizeString(ZONE_TEXT_ZONE), Singleton<LevelInfo>.GetInstance().GetLevelLabelNumber());
			}
			if (Singleton<LevelInfo>.GetInstance().InTutorial())
			{
				// In the tutorial this replaces the zone name set just above.
				zoneName.text = localization.LocalizeString(tut_info);
			}
			timesText.text = num.ToString("0");
			Text text = maxFloydsText;
			object[] obj = new object[1]
			{
				Singleton<AvatarSpawner>.GetInstance().GetTotalAvatars().ToString("0")
			};
			// Produces text such as "/20" beside the spawned count, so the sign reads 7/20.
			text.text = string.Format("/{0}", obj);
		}
		UpdateSize();
	}

	private void UpdateSize()
	{
		if (zoneLabel.text.Length > textLength)
		{
			// Example: original width 200 and a label grown from 6 to 9 characters with charSize
			// 18 gives 200 + 3 * 18 = 254.
			float x = originalSize + (float)(zoneLabel.text.Length - textLength) * charSize;
			rTransform.sizeDelta = new Vector2(x, rTransform.sizeDelta.y);
		}
		else
		{
			// Labels no longer than the baseline keep the original width, so the sign never
			// shrinks below it.
			rTransform.sizeDelta = new Vector2(originalSize, rTransform.sizeDelta.y);
		}
	}

	private IEnumerator UpdateAfterLevelGeneration()
	{
		while (Singleton<LevelInfo>.GetInstance().IsGeneratingLevel())
		{
			yield return new WaitForSeconds(0.1f);
		}
		UpdateSign();
	}
}
