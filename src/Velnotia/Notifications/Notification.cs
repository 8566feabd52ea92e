using System;

namespace Velnotia.Notifications
{
    /// <summary>
    /// A local notification ready to be scheduled, as NotificationBuilder.build() makes it.
    /// </summary>
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public TimeSpan Delay;
        public bool Repeating;
        public TimeSpan Interval;
        public bool AutoCancel;
        public string SmallIcon;
        public string LargeIcon;
        public int Defaults;
    }
}
