// Stands in for the PlayFab SDK's AuthenticationProvider enum of PlayStream login events.
// Plain: the game only declares (nullable) fields of this type.
namespace PlayFab.PlayStreamModels
{
	public enum AuthenticationProvider
	{
	}
}
