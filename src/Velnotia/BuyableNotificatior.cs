/*
 * Builds one local notification for each buyable home element that is under construction, timed to
 * fire when its construction finishes. GetNotifications walks BuyableObjectsController's list and
 * builds a localized title and body. It takes the remaining time as the stored completion
 * timestamp minus now, and ScheduleNotification turns that into a notification with the next id
 * and the icons. The list is empty when the controller is absent.
 */
using System;
using System.Collections.Generic;
using Velnotia.Notifications;
using I2.Loc;
using UnityEngine;
using UnityLogger;

namespace Velnotia
{
    public class BuyableNotificatior : Notificator
    {
        private Notification ScheduleNotification(string title, string body, TimeSpan delay)
        {
            // Takes the shared counter from Notificator and increments it, so each notification
            // built here gets a distinct id.
            var notificationId = NextId++;

            NotificationBuilder nbuilder = new NotificationBuilder(notificationId, title, body);
            nbuilder.setDelay(delay);
            nbuilder.setSmallIcon(SMALL_ICON);
            nbuilder.setLargeIcon(LARGE_ICON);
            nbuilder.setDefaults(-1);

            return nbuilder.build();
        }

        public override List<Notification> GetNotifications()
        {
            List<Notification> notifications = new List<Notification>();
            if (BuyableObjectsController.Instance != null)
            {
                foreach (var elementToBuy in BuyableObjectsController.Instance.ElementsToBuy)
                {
                    if (RpgData.IsHomeElementUnderConstruction(elementToBuy.homeItemType))
                    {
                        Log.Info("Schedule notification: " + elementToBuy.nameKey);

    
                       var title =  ScriptLocalization.Get("HomeElementUnlockedTitle");
                       // The body reads as the localized description, a colon, then the element's
                       // localized name.
                       var body = ScriptLocalization.Get("HomeElementUnlockedDesc") + ": " + ScriptLocalization.Get(elementToBuy.nameKey);
                        

                        // Milliseconds remaining; a completion time 90000 ms after now gives a 90
                        // s delay.
                        var diff = RpgData.GetElementConstructionTime(elementToBuy.homeItemType) -
                                   TimelineUtils.CurrentTimeMilis();

                     
                        TimeSpan timeSpan = TimeSpan.FromMilliseconds(diff);
                        notifications.Add(ScheduleNotification(title, body, timeSpan));
                    }
                }
            }

            return notifications;
        }
    }
}
