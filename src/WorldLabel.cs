/*
 * Shows either a tutorial label or a world label holding a world image and localized world name
 * for a level.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldLabel : MonoBehaviour
{
	private const string tut_info = "TUTORIAL_INFO";
	[SerializeField]
	private GameObject worldLabel = null;

	[SerializeField]
	private GameObject tutorialLabel = null;

	private TaldeDex.II18NSupport localizeSupport = null;

	private Image	currentWorldImage = null;
	private Text	currentWorldName = null;

	private void Awake()
	{
		localizeSupport = TaldeDex.Services.GetInstance().GetI18NSupport();
		currentWorldImage = worldLabel.GetComponentInChildren<Image>();
		currentWorldName = worldLabel.GetComponentInChildren<Text>();
	}

	public void ConfigureWorldLabel(int levelType, bool isBosslevel, bool isTutorial)
	{
        // A boss level shows the world label even when flagged as a tutorial.
        tutorialLabel.SetActive(!isBosslevel && isTutorial);
        worldLabel.SetActive(isBosslevel || !isTutorial);

		// activeSelf checks only each object's own flag; when inactive, the sprite and text keep
		// their previous values.
		if(worldLabel.activeSelf && gameObject.activeSelf)
		{
			if(isBosslevel)
			{
				// Boss levels always use world config 6, ignoring levelType.
				currentWorldImage.sprite = Singleton<LevelInfo>.GetInstance().GetWorldConfig(6).worldImage;
				currentWorldName.text    = localizeSupport.LocalizeString(Singleton<LevelInfo>.GetInstance().GetWorldConfig(6).worldName);
			}
			else
			{
				currentWorldImage.sprite = Singleton<LevelInfo>.GetInstance().GetWorldConfig(levelType).worldImage;
				currentWorldName.text    = localizeSupport.LocalizeString(Singleton<LevelInfo>.GetInstance().GetWorldConfig(levelType).worldName);
			}
		}
	}
}
