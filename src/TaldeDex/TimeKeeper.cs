using System;

namespace TaldeDex
{
	/// <summary>
	/// The clock the game reads for calendar decisions (promotions, review requests). Here it is
	/// the machine's clock.
	/// </summary>
	public static class TimeKeeper
	{
		public static DateTime Now()
		{
			return DateTime.Now;
		}
	}
}
