// Stands in for the PlayFab SDK's namespace PlayFab.Json, which the game only imports
// (`using PlayFab.Json;`) and uses nothing from; the placeholder type makes it exist.
namespace PlayFab.Json
{
	internal static class Placeholder
	{
	}
}
