// Stands in for the namespace GracesGames of an outside package. The game only imports it
// (`using GracesGames;`) and uses nothing from it; the placeholder type makes the namespace exist.
namespace GracesGames
{
	internal static class Placeholder
	{
	}
}
