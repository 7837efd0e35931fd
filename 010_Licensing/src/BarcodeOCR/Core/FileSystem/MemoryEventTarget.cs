using NLog;
using NLog.Common;
using NLog.Targets;

namespace BarcodeOCR.Core.FileSystem
{
    /// <summary>
    /// Log target that raises <see cref="EventReceived"/> for every written log event.
    /// </summary>
    public class MemoryEventTarget : Target
    {
        /// <summary>
        /// Handlers run synchronously on the logging thread; a throwing handler propagates into
        /// NLog's write path.
        /// </summary>
        public event System.Action<LogEventInfo> EventReceived;

        protected override void Write(LogEventInfo logEvent)
        {
            // With no subscribers the event is silently dropped.
            EventReceived?.Invoke(logEvent);
        }
    }
}
