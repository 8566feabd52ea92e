// Stand-in for CodeStage Anti-Cheat Toolkit's detectors: detection starts and never fires (off-device there is no cheat to see).
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        public static void StartDetection(Action callback)
        {
        }
    }

    public static class WallHackDetector
    {
        public static void StartDetection(Action callback)
        {
        }
    }

    public static class ObscuredCheatingDetector
    {
        public static void StartDetection(Action callback)
        {
        }
    }

    public static class TimeCheatingDetector
    {
        public static void StartDetection(Action callback)
        {
        }
    }
}
