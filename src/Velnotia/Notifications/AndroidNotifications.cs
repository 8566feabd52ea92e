using System;
using UnityLogger;

namespace Velnotia.Notifications
{
    /// <summary>
    /// Local notifications: off the device, where the Android side is absent, a schedule is logged.
    /// Named builders are the app's preset notifications.
    /// </summary>
    public static class AndroidNotifications
    {
        private static readonly ILog Log = LogManager.GetLogger("AndroidNotifications");

        /// <summary>
        /// "reminder" brings the player back after three days away, then every three days.
        /// </summary>
        public static NotificationBuilder GetNotificationBuilderByName(string name)
        {
            if (name != "reminder")
            {
                return null;
            }

            var builder = new NotificationBuilder(Notificator.REMINDER_ID, I2.Loc.ScriptLocalization.Get("ReminderNotifTitleKey"),
                I2.Loc.ScriptLocalization.Get("ReminderNotifDescKey"));
            builder.setDelay(TimeSpan.FromDays(3));
            builder.setRepeating(true);
            builder.setInterval(TimeSpan.FromDays(3));
            builder.setAutoCancel(true);
            builder.setSmallIcon(Notificator.SMALL_ICON);
            return builder;
        }

        public static void scheduleNotification(Notification notification)
        {
            Log.InfoF("Notification {0} \"{1}\" scheduled in {2}{3}", notification.Id, notification.Title, notification.Delay,
                notification.Repeating ? ", then every " + notification.Interval : string.Empty);
        }
    }
}
