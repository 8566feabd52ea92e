using System.Collections.Generic;
using UnityEngine;
using UnityLogger;

namespace Velnotia.Notifications
{
    /// <summary>
    /// A source of local notifications: when the app goes to the background or quits, its current
    /// notifications are scheduled.
    /// </summary>
    public abstract class Notificator : MonoBehaviour
    {
        public const string SMALL_ICON = "ic_notification";
        public const string LARGE_ICON = "ic_launcher";

        protected static readonly ILog Log = LogManager.GetLogger("Notificator");

        /// <summary>
        /// Id 1 is the "reminder"'s; the notificators' ids follow it.
        /// </summary>
        public const int REMINDER_ID = 1;

        /// <summary>
        /// Shared by every notificator, so no two notifications of a trip to the background share an
        /// id; each trip numbers them again, so a notification scheduled again replaces the one it
        /// repeats.
        /// </summary>
        public static int NextId = REMINDER_ID + 1;
        private static int _scheduledFrame = -1;

        public abstract List<Notification> GetNotifications();

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                ScheduleAll();
            }
        }

        private void OnApplicationQuit()
        {
            ScheduleAll();
        }

        private void ScheduleAll()
        {
            // Every notificator hears of the trip in the same frame; the first of them starts the
            // numbering again.
            if (_scheduledFrame != Time.frameCount)
            {
                _scheduledFrame = Time.frameCount;
                NextId = REMINDER_ID + 1;
            }
            foreach (var notification in GetNotifications())
            {
                AndroidNotifications.scheduleNotification(notification);
            }
        }
    }
}
