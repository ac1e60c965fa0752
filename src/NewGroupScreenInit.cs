using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class NewGroupScreenInit : MonoBehaviour
{
	private const string NEW_GROUP_XP = "NEW_GROUP_XP";

    [SerializeField]
    private Text titleTextID;
    [SerializeField]
    private Text descriptionTextID;
    [SerializeField]
    private Text xpTextID;
	[SerializeField]
	private Text newMissionsTextID;
    [SerializeField]
    private GameObject button;

    private bool buttonPressed = false;

    /// <summary>
    /// Loads this screen as with sticks of the right client language id.
    /// </summary>
    /// <param name="group">the completed group</param>
    /// <param name="firstTime">if it's the first time the screen is shown, the button is shown</param>
	public void Load( StickerGroup group, bool firstTime = true )
    {
        Services services = Services.GetInstance();
        II18NSupport i18nSupport = services.GetI18NSupport();

        titleTextID.text = i18nSupport.LocalizeString(group.groupTitleText);
        descriptionTextID.text = i18nSupport.LocalizeString(group.completedGroupText);

        // The localized format receives completedXP. xpTextID is optional, but the other texts
        // must be assigned.
        var XPText = i18nSupport.LocalizeString(NEW_GROUP_XP);
        if (xpTextID != null)
        {
            xpTextID.text = string.Format(XPText, group.completedXP);
        }

		// The missions text is shown only when a mission is unlocked with this group.
		newMissionsTextID.enabled = Singleton<MissionManager>.GetInstance().IsUnlockedMissionWithGroup(group);

        // The button is shown only on first-time screens.
        button.SetActive(firstTime);
    }

    /// <summary>
    /// Mark that the button was pressed, disable the button.
    /// </summary>
    public void ButtonPressed(Button button)
    {
        // The parameter hides the button field. The clicked Button is made non-interactable so it
        // cannot be pressed twice.
        buttonPressed = true;
        button.interactable = false;
    }

    public bool GetButtonPressed()
    {
        return buttonPressed;
    }
}
