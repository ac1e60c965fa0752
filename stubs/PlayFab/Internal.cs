// Stands in for the PlayFab SDK's namespace PlayFab.Internal, which the game only imports
// (`using PlayFab.Internal;`) and uses nothing from; the placeholder type makes it exist.
namespace PlayFab.Internal
{
	internal static class Placeholder
	{
	}
}
