// Stands in for the PlayFab SDK's EventLocation, the location field of a PlayStream event.
// Plain: the game only declares fields of this type.
namespace PlayFab.PlayStreamModels
{
	public class EventLocation
	{
	}
}
