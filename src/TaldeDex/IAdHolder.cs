/*
 * An ad that may be shown; WillShow tells before Show.
 */
namespace TaldeDex
{
	public interface IAdHolder
	{
		bool WillShow();

		void Show();
	}
}
