// Stand-in for the Tapjoy SDK (analytics): connects at once; each tracked event goes to the log.
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            // Sets IsConnected at once with no network call, whereas the Tapjoy SDK connects
            // asynchronously.
            IsConnected = true;
            Debug.Log("Tapjoy: connected");
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Debug.LogFormat("Tapjoy event: {0} / {1} = {2}", category, name, value);
        }

        public static void TrackEvent(string category, string name, string parameter1)
        {
            Debug.LogFormat("Tapjoy event: {0} / {1} : {2}", category, name, parameter1);
        }

        public static void SetUserLevel(int userLevel)
        {
            Debug.Log("Tapjoy user level: " + userLevel);
        }
    }
}
