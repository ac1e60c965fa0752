// Stands in for the PlayFab SDK's PlayStreamEventBase, the base of the PlayStream event models
// that PlayFabPlayStreamModels.cs declares. Plain: the game uses it only as a base class.
namespace PlayFab.PlayStreamModels
{
	public class PlayStreamEventBase
	{
	}
}
