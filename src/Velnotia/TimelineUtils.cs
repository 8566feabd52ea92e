// Game's own clock helper: wall-clock time in milliseconds, as the saved timers store it.
using System;

namespace Velnotia
{
    public static class TimelineUtils
    {
        public static long CurrentTimeMilis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
