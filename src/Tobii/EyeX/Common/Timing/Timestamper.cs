using System.Diagnostics;

namespace Tobii.EyeX.Common.Timing
{
    /// <summary>
    /// Milliseconds from a monotonic clock, counted from this instance's creation.
    /// </summary>
    public class Timestamper : ITimestamper
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public double GetTimestampMs()
        {
            return _stopwatch.Elapsed.TotalMilliseconds;
        }
    }
}
