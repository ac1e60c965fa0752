/*
 * Shows a timed bonus result panel with a success or fail text and, on success, a precision
 * percentage. Start localizes the three serialized strings in place and hides the panel. Show then
 * activates it, and a coroutine hides it after displayTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class BonusUI : MonoBehaviour {

	[SerializeField] private float displayTime;
	[SerializeField] private string successText;
	[SerializeField] private string failText;
	[SerializeField] private string precisionText;
	
	[SerializeField] private Text successFailLabel;
	[SerializeField] private Text precisionLabel;
	[SerializeField] private GameObject elements;
	
	// Use this for initialization
	void Start () {
		// Localize overwrites the serialized fields with their translations, so they hold the
		// untranslated text only until Start runs.
		Localize();
		Hide();
	}
	
	public void SetPrecision(float precision) {
		// Precision is a fraction: 0.873 rounds to 87 and shows as the precision text followed by
		// " 87%".
		precisionLabel.text = string.Format("{0} {1}%", precisionText, Mathf.RoundToInt(precision * 100));
	}

	public void Show(bool success) {
		successFailLabel.text = (success ? successText : failText);
		// On failure the precision label is hidden, but it keeps whatever text SetPrecision last
		// wrote.
		precisionLabel.enabled = success;
		elements.SetActive(true);
		StartCoroutine(HideAfterTime());
	}

	private IEnumerator HideAfterTime() {
		yield return new WaitForSeconds(displayTime);
		Hide();
	}

	private void Hide() {
		elements.SetActive(false);
	}
	
	private void Localize() {
		Services service = TaldeDex.Services.GetInstance();
		TaldeDex.II18NSupport languageSupport = service.GetI18NSupport();
		
		successText = languageSupport.LocalizeString(successText);
		failText = languageSupport.LocalizeString(failText);
		precisionText = languageSupport.LocalizeString(precisionText);
	}
}
