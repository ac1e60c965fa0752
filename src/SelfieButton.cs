/*
 * Keeps a toggle, two on/off visuals and the persisted selfie setting in step with the device's
 * face-camera recording. Enabling reads the stored mode, turns it off when the device cannot
 * record or has not granted permission, and then listens for toggle changes and permission
 * results. Both paths lead to Activate or Deactivate. Each state change also locks the toggle for
 * a short real-time delay.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using System.Collections;

public class SelfieButton : MonoBehaviour {
	private Toggle toggle;
	[SerializeField] private GameObject rootOn;
	[SerializeField] private GameObject rootOff;
	private const float WAIT_TIME = 1f;
	private void Awake(){
		toggle = GetComponent<Toggle>();
	}

	private void OnEnable(){
		// A stored "on" is kept only while face-cam recording is supported and permitted;
		// otherwise the stored value is rewritten to false, so the next enable also starts off.
		bool mode = PersistentSettings.GetSelfieMode();
		if(!Everyplay.FaceCamIsVideoRecordingSupported() || !Everyplay.FaceCamIsRecordingPermissionGranted()){
			mode = false;
			PersistentSettings.SetSelfieMode(false);
		}

		// The toggle is set before the listener is added below, so this assignment does not
		// trigger onValueChanged.
		if(toggle != null)
			toggle.isOn = mode;

		rootOn.SetActive(mode);
		rootOff.SetActive(!mode);

		Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
		toggle.onValueChanged.AddListener(onValueChanged);
	}

	private void OnDisable(){
		toggle.onValueChanged.RemoveListener(onValueChanged);
		Everyplay.FaceCamRecordingPermission -= CheckForRecordingPermission;
		CancelWaitCoroutine();
	}

	public void onValueChanged(bool value){
		if(value){
			Activate();
			// The on state is shown before permission is known; the permission event then calls
			// CheckForRecordingPermission, which confirms or reverts it.
			Everyplay.FaceCamRequestRecordingPermission();
		}
		else{
			Deactivate();
		}
	}

	private void Activate(){
		PersistentSettings.SetSelfieMode(true);
		rootOn.SetActive(true);
		rootOff.SetActive(false);
		// The face cam itself only starts or stops at HD quality; the setting and the visuals
		// change at any quality.
		if(QualitySelector.IsHD()){
			EveryplayManager.FacecamStart();
		}

		StartCoroutine(WaitForChangeState());
	}

	private void Deactivate(){
		PersistentSettings.SetSelfieMode(false);
		rootOn.SetActive(false);
		rootOff.SetActive(true);
		if(QualitySelector.IsHD()){
			EveryplayManager.FacecamStop();
		}

		StartCoroutine(WaitForChangeState());
	}

	private void CheckForRecordingPermission(bool granted){
		if(granted){
			Activate();
		}
		else{
			Deactivate();
		}
	}

	/// <summary>
	/// Makes the toggle non-interactable for WAIT_TIME seconds, counted in real time so a paused
	/// time scale does not stretch the lock.
	/// </summary>
	private IEnumerator WaitForChangeState(){
		if(toggle != null){
			toggle.interactable = false;
		}
		yield return new WaitForSecondsRealtime(WAIT_TIME);
		if(toggle != null){
			toggle.interactable = true;
		}
	}

	/// <summary>
	/// Stopping the coroutine mid-wait would leave the toggle locked, so interactability is
	/// restored here.
	/// </summary>
	private void CancelWaitCoroutine(){
		StopAllCoroutines();
		if(toggle != null){
			toggle.interactable = true;
		}
	}
}
