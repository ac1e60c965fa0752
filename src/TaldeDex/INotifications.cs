namespace TaldeDex
{
	/// <summary>
	/// Local notifications of the device.
	/// </summary>
	public interface INotifications
	{
		void InitNotifications();
		void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode);
		void CleanScheduledNotifications();
		bool IsNotificationsEnabled();
	}
}
