using System;
using Tobii.EyeX.Common.Logging;

namespace Tobii.EyeX.Common.Extensions
{
    /// <summary>
    /// Logs on behalf of any object: a <see cref="Type"/> is its own source, anything else its
    /// runtime type.
    /// </summary>
    public static class LoggingExtensions
    {
        public static void LogInfo(this object source, string message)
        {
            LoggingService.Log("Info", SourceType(source), message);
        }

        public static void LogWarning(this object source, string message)
        {
            LoggingService.Log("Warning", SourceType(source), message);
        }

        public static void LogDebug(this object source, string message)
        {
            LoggingService.Log("Debug", SourceType(source), message);
        }

        private static Type SourceType(object source)
        {
            return source as Type ?? source.GetType();
        }
    }
}
