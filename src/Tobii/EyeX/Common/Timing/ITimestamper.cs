namespace Tobii.EyeX.Common.Timing
{
    /// <summary>
    /// A clock in milliseconds; only differences between two readings mean anything.
    /// </summary>
    public interface ITimestamper
    {
        double GetTimestampMs();
    }
}
