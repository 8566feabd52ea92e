// Game's own logging level: messages below a logger's level are not written.
namespace UnityLogger
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        ERROR,
        NONE
    }
}
