// Stand-in for CodeStage.AntiCheat.Detectors (CodeStage Anti-Cheat Toolkit): the detectors start and
// never report; no cheating can be seen from here.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        public static void StartDetection(Action callback)
        {
            // Nothing to watch: the callback is never called.
        }
    }

    public static class SpeedHackDetector
    {
        public static void StartDetection(Action callback)
        {
            // Nothing to watch: the callback is never called.
        }
    }
}
