// Stand-in for Unity's UnityEngine.Time, used only to build and test this library outside the engine.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public static float unscaledTime => (float) stopwatch.Elapsed.TotalSeconds;
    }
}
