using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

// Sample script to display the state of Game Center sign in to the player, and allowing him to sign in and sign out

public class SignInGameCenterStates : MonoBehaviour 
{
	[SerializeField] private GameObject							signInRoot;
	[SerializeField] private GameObject							signOutRoot;

    private TaldeDex.Services services;
    private TaldeDex.IGameServices gameServices;

    /// <summary>
    /// Fetch the services instance.
    /// </summary>

    void Awake () // called at the first scene load, the first time the script gets executed
    {
        services = Services.GetInstance();
    }

    void OnEnable () // called on enable, every time the script is activated // subscribe events
    {
        // The handler is removed in OnDisable, so a disabled object never refreshes buttons and
        // enable/disable cycles do not stack duplicate subscriptions.
        PlatformServices.OnGameServicesAccountUpdate += UpdateButtons;

        // Fetched again on every enable, before UpdateButtons, which reads gameServices.
        gameServices = services.GetGameServices();

        UpdateButtons();
    } 

    void OnDisable () // called upon disable, every time the script is deactivated
    {
        PlatformServices.OnGameServicesAccountUpdate -= UpdateButtons;
    }

	public void OnClickSignIn()
	{
		gameServices.SignIn();
	}

	public void OnClickSignOut()
	{
		gameServices.SignOut();
	}

	private void UpdateButtons()
	{
		// Either root may be left unassigned; each check skips only that control.
		if(signInRoot)
		{
			// The two roots always show opposite states, both read from IsSignedIn.
			signInRoot.SetActive(!gameServices.IsSignedIn());
		}
		if(signOutRoot)
		{
			signOutRoot.SetActive(gameServices.IsSignedIn());
		}
	}
}
