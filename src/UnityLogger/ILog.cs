// Game's own named logger: writes through UnityEngine.Debug.
using UnityEngine;

namespace UnityLogger
{
    public interface ILog
    {
        /// <summary>
        /// In LogManager's logger, Level is the lowest level still written and Color tints the
        /// bracketed name.
        /// </summary>
        LogLevel Level { get; set; }
        Color Color { get; set; }
        void Info(object message);
        /// <summary>
        /// The F variants run string.Format before logging.
        /// </summary>
        void InfoF(string format, params object[] args);
        void Err(object message);
        void ErrF(string format, params object[] args);
    }
}
