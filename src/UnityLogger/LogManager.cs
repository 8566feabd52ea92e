// Game's own logger registry: one logger per name, which can be silenced by name.
using System.Collections.Generic;
using UnityEngine;

namespace UnityLogger
{
    public static class LogManager
    {
        /// <summary>
        /// Keyed by name; it holds the concrete type so that Disable can cast what GetLogger
        /// returns back to it.
        /// </summary>
        private static readonly Dictionary<string, Logger> Loggers = new Dictionary<string, Logger>();

        /// <summary>
        /// Returns the stored logger for a name or creates and stores one, so every caller asking
        /// for the same name shares its Level and Color.
        /// </summary>
        public static ILog GetLogger(string name)
        {
            Logger logger;
            if (!Loggers.TryGetValue(name, out logger))
            {
                logger = new Logger(name);
                Loggers[name] = logger;
            }
            return logger;
        }

        /// <summary>
        /// Works before anyone has asked for the logger: it is then created here already at NONE,
        /// and later GetLogger calls get that silenced instance.
        /// </summary>
        public static void Disable(string name)
        {
            ((Logger)GetLogger(name)).Level = LogLevel.NONE;
        }

        private class Logger : ILog
        {
            private readonly string _name;

            public Logger(string name)
            {
                _name = name;
                // New loggers write Info and Err messages, and tint their name white.
                Level = LogLevel.INFO;
                Color = Color.white;
            }

            public LogLevel Level { get; set; }
            public Color Color { get; set; }

            public void Info(object message)
            {
                // Levels are ordered DEBUG, INFO, ERROR, NONE, so a logger at ERROR drops Info and
                // one at NONE drops both.
                if (Level <= LogLevel.INFO)
                {
                    Debug.Log(Format(message));
                }
            }

            public void InfoF(string format, params object[] args)
            {
                // The format runs even when Info then drops the message.
                Info(string.Format(format, args));
            }

            public void Err(object message)
            {
                if (Level <= LogLevel.ERROR)
                {
                    Debug.LogError(Format(message));
                }
            }

            public void ErrF(string format, params object[] args)
            {
                Err(string.Format(format, args));
            }

            private string Format(object message)
            {
                // Builds a rich-text line such as "<color=#FFFFFF>[Log]</color> text", the hex
                // taken from the color's three channels.
                return string.Format("<color=#{0:X2}{1:X2}{2:X2}>[{3}]</color> {4}", ToByte(Color.r), ToByte(Color.g), ToByte(Color.b), _name, message);
            }

            private static int ToByte(float value)
            {
                // Maps a channel to 0..255 with rounding after clamping to 0..1, e.g. 0.5 gives
                // (int)(127.5 + 0.5) = 128.
                return (int)(System.Math.Clamp(value, 0f, 1f) * 255f + 0.5f);
            }
        }
    }
}
