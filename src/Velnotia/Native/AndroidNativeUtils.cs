/*
 * Asks Android's PackageManager, through JNI wrappers, for a package's launch intent and treats
 * one existing as the package being installed; the wrappers are disposed afterwards.
 */
using UnityEngine;
using UnityLogger;

namespace Velnotia.Native
{
    public static class AndroidNativeUtils
    {
        private static ILog _log;
        
        static AndroidNativeUtils()
        {
            _log = LogManager.GetLogger("AndroidNativeUtils");
        }

        public static bool IsPackageInstalled(string packageName)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

            AndroidJavaObject launchIntent = null;
            
            try
            {
                // getLaunchIntentForPackage gives null for a missing package or one with no
                // launcher, and a caught UnityException also leaves null; both cases return false.
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
            }
            catch (UnityException e)
            {
                Debug.Log("exception" + e.Message);
            }

            packageManager.Dispose();
            currentActivity.Dispose();
            unityPlayer.Dispose();

            if (launchIntent == null) return false;

            launchIntent.Dispose();
            return true;
        }
    }
}
