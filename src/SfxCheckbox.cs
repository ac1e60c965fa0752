/*
 * Sound-effects checkbox that drives the Wwise "enable_sfx" state and three visuals from the
 * persisted setting. Start applies the stored value and then listens for changes. Change applies
 * the same visual and sound updates and saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class SfxCheckbox : MonoBehaviour {
	const string ENABLE_SFX_GROUP = "enable_sfx";
	const string ON = "on";
	const string OFF = "off";

	[SerializeField] Toggle toggle;
	[SerializeField] GameObject sfxOn;
	[SerializeField] GameObject sfxoff;
	[SerializeField] GameObject rays;

	void Start(){
		if(!toggle){
			toggle = GetComponent<Toggle>();
		}
		if(toggle){
			// The listener is added after this assignment, so loading the stored value neither
			// calls Change nor saves it again.
			toggle.isOn = PersistentSettings.GetSfx();
			if(toggle.isOn){
				AkSoundEngine.SetState(ENABLE_SFX_GROUP, ON);
				sfxoff.SetActive(false);
				sfxOn.SetActive(true);
				rays.SetActive(true);
			}else{
				AkSoundEngine.SetState(ENABLE_SFX_GROUP, OFF);
				sfxoff.SetActive(true);
				sfxOn.SetActive(false);
				rays.SetActive(false);
			}

			toggle.onValueChanged.AddListener(Change);
		}
	}

	void Change(bool value){
		if(value){
			AkSoundEngine.SetState(ENABLE_SFX_GROUP, ON);
			sfxoff.SetActive(false);
			sfxOn.SetActive(true);
			rays.SetActive(true);
		}else{
			AkSoundEngine.SetState(ENABLE_SFX_GROUP, OFF);
			sfxoff.SetActive(true);
			sfxOn.SetActive(false);
			rays.SetActive(false);
		}
		PersistentSettings.SetSfx(value);
	}
}
