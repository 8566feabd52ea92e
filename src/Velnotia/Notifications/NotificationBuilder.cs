/*
 * Fills one Notification through setter calls and hands it out from build(). The object is made in
 * the constructor with its id, title and body, and each setter writes straight into it, so the
 * setters can be called in any order and a setting never called keeps its field default. build()
 * returns that same object, not a copy, so a setter called after build still changes the
 * notification already returned.
 */
using System;

namespace Velnotia.Notifications
{
    /// <summary>
    /// Collects a notification's settings and builds it.
    /// </summary>
    public class NotificationBuilder
    {
        private readonly Notification _notification;

        public NotificationBuilder(int id, string title, string body)
        {
            _notification = new Notification { Id = id, Title = title, Body = body };
        }

        public void setDelay(TimeSpan delay)
        {
            _notification.Delay = delay;
        }

        public void setRepeating(bool repeating)
        {
            _notification.Repeating = repeating;
        }

        public void setInterval(TimeSpan interval)
        {
            _notification.Interval = interval;
        }

        public void setAutoCancel(bool autoCancel)
        {
            _notification.AutoCancel = autoCancel;
        }

        public void setSmallIcon(string icon)
        {
            _notification.SmallIcon = icon;
        }

        public void setLargeIcon(string icon)
        {
            _notification.LargeIcon = icon;
        }

        public void setDefaults(int defaults)
        {
            _notification.Defaults = defaults;
        }

        public Notification build()
        {
            return _notification;
        }
    }
}
