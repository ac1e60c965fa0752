/*
 * Works out how many seconds until a notification is due, either as a fixed delay or from the
 * latest of several store timers, less a lead time.
 */
using System;

public class TimerNotification
{
	private string[] timerIDs;

	private int earlySeconds;

	private TaldeDex.IStore store;

	public string title = string.Empty;

	public string notificationText = string.Empty;

	/// <summary>
	/// A negative value selects the timer-based path in SecondsTillNotification.
	/// </summary>
	private int notificationDelay = -1;

	public TimerNotification(string title, string notificationText, string[] timerIDs, int earlySeconds = 0)
	{
		this.title = title;
		this.notificationText = notificationText;
		this.timerIDs = new string[timerIDs.Length];
		this.earlySeconds = earlySeconds;
		// Copying keeps later edits to the caller's array from changing which timers are read.
		Array.Copy(timerIDs, this.timerIDs, timerIDs.Length);
		this.store = TaldeDex.Services.GetInstance().GetStore();
	}

	public TimerNotification(string title, string notificationText, int notificationDelay)
	{
		this.title = title;
		this.notificationText = notificationText;
		this.notificationDelay = notificationDelay;
		this.store = TaldeDex.Services.GetInstance().GetStore();
	}

	public int SecondsTillNotification()
	{
		int result = 0;
		if (notificationDelay < 0)
		{
			for (int i = 0; i < timerIDs.Length; i++)
			{
				TaldeDex.Internal.GameTimer gameTimer = (TaldeDex.Internal.GameTimer)store.GetTimer(timerIDs[i]);
				int num = (int)gameTimer.RemainingTime().TotalSeconds;
				num -= earlySeconds;
				// Keeps the largest value, floored at 0: timers at 100 and 40 seconds with
				// earlySeconds 10 give 90.
				if (num > result)
				{
					result = num;
				}
			}
			return result;
		}
		return notificationDelay;
	}
}
