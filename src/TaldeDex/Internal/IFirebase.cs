/*
 * Firebase analytics calls: custom dimensions by name, events by kind.
 */
namespace TaldeDex.Internal
{
	public interface IFirebase
	{
		void SetCustomDimension(string dimension, string value);
		void SendEvent(string kind, string[] dicc);
	}
}
