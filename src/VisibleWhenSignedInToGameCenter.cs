/*
 * Keeps its GameObject active only while the player is signed in to game services, checked at
 * Start and on each account update.
 */
using TaldeDex;
using UnityEngine;
public class VisibleWhenSignedInToGameCenter : MonoBehaviour
{
	private void Awake()
	{
		PlatformServices.OnGameServicesAccountUpdate += UpdateVisibility;
	}

	private void OnDestroy()
	{
		PlatformServices.OnGameServicesAccountUpdate -= UpdateVisibility;
	}

	private void Start()
	{
		UpdateVisibility();
	}

	private void UpdateVisibility()
	{
		base.gameObject.SetActive(Services.GetInstance().GetGameServices().IsSignedIn());
	}
}
