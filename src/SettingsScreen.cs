/*
 * Settings screen that hides the on-screen button manager and takes over the back key while it is
 * open. Closing it restores both. Closing through Destroy finishes child IFinisher components
 * first and then either reloads the scene or runs the base close. RefreshSettingsScreen rebuilds
 * the screen by destroying it and creating a fresh copy without its opening animation.
 */
using System;
using UnityEngine;


public class SettingsScreen : ScreenController {
	bool restartScene = false;
	private bool refresh = false;
	private FloydBtnsMng buttons;
	private Action previousAction;
	protected override void Start () {
		base.Start();
		buttons = FindObjectOfType<FloydBtnsMng>();
		if(buttons != null){
			buttons.gameObject.SetActive(false);
		}
		// The current back-key action is saved here and put back in OnDestroy, so screens opened
		// on top of each other unwind in order.
		previousAction = TaldeDex.Services.GetInstance().GetBackKeyAction();
		TaldeDex.Services.GetInstance().SetBackKeyAction(Destroy);
	}

	protected override void OnDestroy(){
		if(buttons && !buttons.isBeingDestroyed){
			buttons.gameObject.SetActive(true);
		}
		// The replacement screen is created here rather than in RefreshSettingsScreen, so it
		// appears only once this one is actually gone.
		if(refresh){
			GameObject t = Singleton<UIWidgetMaker>.GetInstance().MakeSettingsScreenGO();
			t.GetComponent<SettingsScreen>().SkipOpenAnimation();
		}
		TaldeDex.Services.GetInstance().SetBackKeyAction(previousAction);
		base.OnDestroy();
	}

	public override void Destroy(){
		// Each child finisher gets Finish(null) before the screen closes or the scene reloads.
		IFinisher[] fininshers = GetComponentsInChildren<IFinisher>();
		foreach (IFinisher finisher in fininshers){
			finisher.Finish(null);
		}
		
		if(restartScene){
			TaldeDex.Services.ReloadActiveScene();
		}
		else{
			base.Destroy();
		}
	}

	public void NeedRestartScene(){
		restartScene = true;
	}

	public void RefreshSettingsScreen(){
		refresh = true;
		Pool.Destroy(this.gameObject);
	}

	public void SkipOpenAnimation(){
		Animator animator = GetComponent<Animator>();
		if(animator != null){
			animator.Play("Idle");
		}
	}
}
