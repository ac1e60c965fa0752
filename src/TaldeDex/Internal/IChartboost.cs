namespace TaldeDex.Internal
{
	/// <summary>
	/// Only the type IPlatformFactory.NewChartboost returns; no ad network driver is registered, so nothing
	/// calls into it.
	/// </summary>
	public interface IChartboost
	{
	}
}
