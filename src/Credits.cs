/*
 * Runs the credits roll. It plays the credits music, then a coroutine spawns one CreditsLine per
 * line of the text asset, spaced timeSeparation apart. After the last line it waits waitForLoop
 * and starts over. All waits advance by frame time times TimeScaler, so the slider changes the
 * roll's pace and the lines' own motion together.
 */
using UnityEngine;
using System.Collections;
using System;
using TaldeDex;

public class Credits : MonoBehaviour
{
	private const string MUSIC = "music_creditroll";

	[SerializeField] private CreditsLine creditsLineTemplate;
	[SerializeField] private TextAsset creditsText;
	[SerializeField] private float timeSeparation = 0.5f;
	[SerializeField] private float waitForLoop = 20f;
    private II18NSupport i18n;

	public float TimeScaler { get; private set; }

	void Start()
	{
		WwiseEventManager.SendMusicEvent(MUSIC);
		
		creditsLineTemplate.gameObject.SetActive(false);
		TimeScaler = 1f;

        i18n = Services.GetInstance().GetI18NSupport();

		StartCoroutine(ShowText());
	}

	IEnumerator ShowText()
	{
		string[] lines = creditsText.text.Split('\n');

		float timer = 0f;

		foreach(string line in lines)
		{
			GenerateCreditLine(line);

			while(timer < timeSeparation)
			{
				yield return null;
				timer += Time.deltaTime * TimeScaler;
			}
			
			// Keeps the overshoot so spacing does not drift: with 0.5 separation and timer at
			// 0.53, the next wait starts at 0.03.
			timer -= timeSeparation;
		}

		timer = 0f;

		while(timer < waitForLoop)
		{
			yield return null;
			timer += Time.deltaTime * TimeScaler;
		}

		StartCoroutine(ShowText());
	}
	
	void GenerateCreditLine(string line)
	{
		// The template is enabled only while cloning so the copy starts active, then it is hidden
		// again.
		creditsLineTemplate.gameObject.SetActive(true);
		
		CreditsLine creditInstance = Instantiate(creditsLineTemplate);
		creditInstance.transform.SetParent(creditsLineTemplate.transform.parent);
		creditInstance.transform.localPosition = creditsLineTemplate.transform.localPosition;
		creditInstance.transform.rotation = creditsLineTemplate.transform.rotation;
		creditInstance.transform.localScale = creditsLineTemplate.transform.localScale;
		// Each text line is used as a localization key.
		creditInstance.Initialize(this, i18n.LocalizeString(line));
		
		creditsLineTemplate.gameObject.SetActive(false);
	}

	//Invoked by the slider
	public void SetTimeScaler(float scaler)
	{
		TimeScaler = scaler;
	}
}
