// Stands in for the namespace WellFired.Shared of an outside package. The game only imports it
// (`using WellFired.Shared;`) and uses nothing from it; the placeholder type makes the namespace exist.
namespace WellFired.Shared
{
	internal static class Placeholder
	{
	}
}
