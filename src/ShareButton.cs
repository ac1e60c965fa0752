/*
 * Shows a login or a logout control depending on whether the Facebook account has publish
 * permissions, and re-checks whenever the platform reports an account update.
 */
using UnityEngine;
using TaldeDex;

public class ShareButton : MonoBehaviour {
	[SerializeField] private GameObject logInRoot;
	[SerializeField] private GameObject logOutRoot;
	
	private ScoreBag scoreBag;
	private IFacebook facebook;

	private void Awake() {
		scoreBag = Singleton<ScoreBag>.GetInstance();
	}

	private void OnEnable() {
		PlatformServices.OnFacebookAccountUpdate += UpdateButtons;
		// The Facebook service is fetched again on every enable, before the first UpdateButtons
		// call that reads it.
		facebook = Services.GetInstance().GetFacebook();
		UpdateButtons();
	}

	private void OnDisable(){
		PlatformServices.OnFacebookAccountUpdate -= UpdateButtons;
	}

	public void OnClickLogin(){
		scoreBag.AskPermission();
	}

	public void OnClickLogout(){
	}

	private void UpdateButtons(){
		// Publish permission counts as being logged in here; each root is optional and is skipped
		// when unassigned.
		bool logged = facebook.HavePublishPermissions();
		if(logInRoot){
			logInRoot.SetActive(!logged);
		}
		if(logOutRoot){
			logOutRoot.SetActive(logged);
		}
	}
}
