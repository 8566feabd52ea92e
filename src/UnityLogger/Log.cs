// Game's own unnamed logger for one-off messages.
namespace UnityLogger
{
    /// <summary>
    /// Static shortcuts that forward each call to one shared logger named "Log" from LogManager.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Fetched once with the class, so LogManager.Disable("Log") silences every call made
        /// through here too.
        /// </summary>
        private static readonly ILog Default = LogManager.GetLogger("Log");

        public static void Info(object message)
        {
            Default.Info(message);
        }

        public static void InfoF(string format, params object[] args)
        {
            Default.InfoF(format, args);
        }

        public static void Err(object message)
        {
            Default.Err(message);
        }

        public static void ErrF(string format, params object[] args)
        {
            Default.ErrF(format, args);
        }
    }
}
