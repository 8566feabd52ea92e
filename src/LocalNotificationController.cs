/*
 * On start, looks up the notification builder named "reminder", sets its large icon, builds the
 * notification and schedules it. If no builder has that name, nothing is scheduled.
 */
using Velnotia.Notifications;
using UnityEngine;

public class LocalNotificationController : MonoBehaviour
{
    void Start()
    {
        NotificationBuilder notificationBuilder = AndroidNotifications.GetNotificationBuilderByName("reminder");

        if (notificationBuilder != null) {
            notificationBuilder.setLargeIcon("ic_launcher");

            Notification notification = notificationBuilder.build();
            AndroidNotifications.scheduleNotification(notification);
        }
    }
}
