// Stands in for the PlayFab SDK's PlayFabError (the game server's error report). Only its type
// is named here (PlayFab.ErrorCallback's parameter); no PlayFab call is made, so none is created.
namespace PlayFab
{
	public class PlayFabError
	{
	}
}
