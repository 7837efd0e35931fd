using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Level of the messages written to the trace.
    /// </summary>
    internal enum DebugLevel
    {
        Debug,
        Error,
        Fatal
    }

    /// <summary>
    /// The trace of the library: messages go to System.Diagnostics.Trace while debugging is enabled.
    /// </summary>
    internal static class TwainEnvironment
    {
        static bool isDebuggingEnabled;
        static DebugLevel debugLevel = DebugLevel.Error;

        internal static bool IsDebuggingEnabled
        {
            get { return isDebuggingEnabled; }
            set { isDebuggingEnabled = value; }
        }

        internal static DebugLevel DebugLevel
        {
            get { return debugLevel; }
            set { debugLevel = value; }
        }

        internal static void Trace(string message)
        {
            if (isDebuggingEnabled)
                System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
