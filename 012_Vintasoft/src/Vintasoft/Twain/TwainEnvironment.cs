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

        internal static void TraceMessage(string message)
        {
            TraceMessage(DebugLevel.Error, message, DebugSource.TwainDeviceCapability);
        }

        internal static void TraceMessage(DebugLevel level, string message, DebugSource source)
        {
            if (level >= debugLevel)
                Trace(source + ": " + message);
        }

        internal static void TraceDebug(string message)
        {
            TraceMessage(DebugLevel.Debug, message, DebugSource.TwainDeviceManager);
        }

        internal static void AddMessage(string message)
        {
            TraceMessage(DebugLevel.Error, message, DebugSource.TwainDevice);
        }

        internal static void AddDebugMessage(string message)
        {
            TraceMessage(DebugLevel.Debug, message, DebugSource.TwainDevice);
        }

        internal static void PrintToLog(string message)
        {
            AddMessage(message);
        }

        internal static void FireInfoEvent(string message)
        {
            TraceMessage(DebugLevel.Debug, message, DebugSource.TwainDeviceCapability);
        }

        internal static void FireInfoBeginEvent()
        {
            Indent();
        }

        internal static void FireInfoOverEvent()
        {
            Unindent();
        }

        internal static void FireErrorEvent(string message, DebugSource source)
        {
            TraceMessage(DebugLevel.Error, message, source);
        }

        /// <summary>
        /// Traces the error and throws the exception that belongs to its source.
        /// </summary>
        internal static void ThrowException(string message, DebugSource source)
        {
            TraceMessage(DebugLevel.Error, message, source);
            switch (source)
            {
                case DebugSource.TwainInvalidState:
                    throw new TwainInvalidStateException(message);
                case DebugSource.TwainDeviceCapability:
                    throw new TwainDeviceCapabilityException(message);
                default:
                    throw new TwainException(message);
            }
        }

        internal static void RaiseException(string message, DebugSource source)
        {
            ThrowException(message, source);
        }

        internal static void Indent()
        {
            System.Diagnostics.Trace.Indent();
        }

        internal static void Unindent()
        {
            System.Diagnostics.Trace.Unindent();
        }

        internal static void IncreaseTraceIndent()
        {
            Indent();
        }

        internal static void DecreaseTraceIndent()
        {
            Unindent();
        }

        // errors traced before a throw of the caller
        internal static void TraceMissingCapability(string message)
        {
            TraceMessage(DebugLevel.Error, message, DebugSource.TwainDeviceCapability);
        }

        internal static void TraceDeviceError(string message)
        {
            TraceMessage(DebugLevel.Error, message, DebugSource.TwainDevice);
        }

        internal static void TraceUnsupportedValueType(string message)
        {
            TraceMessage(DebugLevel.Error, message, DebugSource.TwainDeviceCapability);
        }
    }
}
