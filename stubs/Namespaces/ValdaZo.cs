// Stands in for the namespace ValdaZo of an outside package. The game only imports it
// (`using ValdaZo;`) and uses nothing from it; the placeholder type makes the namespace exist.
namespace ValdaZo
{
	internal static class Placeholder
	{
	}
}
