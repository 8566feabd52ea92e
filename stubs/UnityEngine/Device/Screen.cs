// Stands in for UnityEngine.Screen, SleepTimeout, QualitySettings and SystemInfo (the device the player runs on).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// fullscreen is ignored and the size changes at once; Unity also sets full-screen mode and
        /// switches at the frame's end.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }

        internal static void Reset()
        {
            SetResolution(1280, 720, true);
            dpi = 96f;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class QualitySettings
    {
        private static int level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };

        internal static void Reset() { level = 2; }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// applyExpensiveChanges is ignored here; Unity uses it to decide on costly changes.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class SystemInfo
    {
        private static string id;

        // A stable id of this machine (hash of its machine id or name), as Unity derives one from the hardware.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                    id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return id;
            }
        }
    }
}
