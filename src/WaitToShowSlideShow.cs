using System.Collections;
using TaldeDex;
using UnityEngine;

/// <summary>
/// In this script we do slideshow in UI after a few seconds.
///  Also we remember last image showed and do not show the same slide when user reopens game again.
/// </summary>
/// 
public class WaitToShowSlideShow : MonoBehaviour
{
	[SerializeField] private GameObject[] images;
	[SerializeField] private GameObject logos;
	[SerializeField] private int secondsBetweenImages = 1;
	private const string TUTORIAL_IMAGES_KEY = "LastTutorialImage";

	private int imageToShow = 0;
	private bool canAnimate = false;
	private float timer = 0;
	private bool canSwap = true;
	
	// Use this for initialization
	void Start()
	{
		StartCoroutine(WaitAndShow());
	}

	private IEnumerator WaitAndShow()
	{
		// WaitForSeconds uses scaled time, so this polling waits while timeScale is 0.
		while (!Services.GetInstance().L10NReady)
		{
			yield return new WaitForSeconds(0.1f); // stupido hack for stupido scripting
		}
		
		GetComponent<Localize>().enabled = true;
		canAnimate = true;
		
		// Remember the last seen tutorial image
		if (PlayerPrefs.HasKey(TUTORIAL_IMAGES_KEY))
		{
			imageToShow = PlayerPrefs.GetInt(TUTORIAL_IMAGES_KEY);
			// Moves past the stored slide so a returning player sees a different one. This also
			// blocks a timed swap until it is re-armed.
			magicSwap();
		}
		// Only the first slide shown is stored, not later swaps.
		PlayerPrefs.SetInt(TUTORIAL_IMAGES_KEY, imageToShow);
		
		// After giving time for L10N to load we show slide
		logos.SetActive(true);
	}
	
	private void magicSwap()
	{
		imageToShow++;
		if (imageToShow > images.Length - 1)
		{
			imageToShow = 0;
		}
		canSwap = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (canAnimate == false)
		{
			return;
		}
		// Animate in
		// Make sure only one image is visible
		for (int i = 0; i < images.Length; i++)
		{
			images[i].SetActive(false);
		}
		
		images[imageToShow].SetActive(true);
		// but if we pause the game time does not go by so this requires tip16 to take this in consideration
		timer += Time.unscaledDeltaTime;
		// One swap per period of twice secondsBetweenImages, re-armed in the first second of each
		// period. A value of 1 swaps every 2 seconds.
		if (timer % (secondsBetweenImages * 2) > secondsBetweenImages && canSwap)
		{
			magicSwap();
		}
		else if (timer % (secondsBetweenImages * 2) < 1 )
		{
			canSwap = true;
		}
	}
}
