using System;
using System.Diagnostics;

namespace Tobii.EyeX.Common.Logging
{
    /// <summary>
    /// Writes each message as one line, with its level and the source type's name, through
    /// <see cref="Trace"/>.
    /// </summary>
    public static class LoggingService
    {
        public static void LogInfo(Type source, string message)
        {
            Log("Info", source, message);
        }

        internal static void Log(string level, Type source, string message)
        {
            Trace.WriteLine(string.Format("{0} {1}: {2}", level, source.Name, message));
        }
    }
}
