// Game's own delegate helpers: invoke an event only when something is subscribed.
using System;

namespace Assets.Scripts
{
    public static class Extensions
    {
        public static void TryInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
