/*
 * Plays a sound-engine event on this object when a pointer presses and releases it. Each button
 * can name its own events, and any left empty fall back to the shared press and release names.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSFX : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	private const string DOWN_SFX_ID = "ui_button_press";

	private const string UP_SFX_ID = "ui_button_release";

	[SerializeField]
	private string downSfxOverride;

	[SerializeField]
	private string upSfxOverride;

	private void Awake()
	{
		if (downSfxOverride.Length == 0){
			downSfxOverride = DOWN_SFX_ID;
        }
		if (upSfxOverride.Length == 0) {
			upSfxOverride = UP_SFX_ID;
        }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		AkSoundEngine.PostEvent(downSfxOverride, base.gameObject);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		AkSoundEngine.PostEvent(upSfxOverride, base.gameObject);
	}
}
