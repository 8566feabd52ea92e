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
        /// Shared by every notificator, so no two notifications of a session share an id.
        /// </summary>
        public static int NextId = 1;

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
            foreach (var notification in GetNotifications())
            {
                AndroidNotifications.scheduleNotification(notification);
            }
        }
    }
}
