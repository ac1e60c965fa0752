/*
 * INotifications implementation with empty scheduling and cleanup, which still reports
 * notifications as enabled, so callers proceed as if permission were granted.
 */
#region

using TaldeDex;
using UnityEngine;

#endregion

namespace TaldeDex.Internal
{
    public class NotificationsNull : INotifications
    {
        #region INotifications interface

        public void InitNotifications()
        {
        }

        public void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode)
        {
        }

        public void CleanScheduledNotifications()
        {
        }

        /// <summary>
        /// Returns true, though no notification is ever scheduled.
        /// </summary>
        public bool IsNotificationsEnabled()
        {
            return true;
        }

        #endregion
    }
}
