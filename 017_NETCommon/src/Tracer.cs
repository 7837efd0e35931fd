using System;
using System.Diagnostics;

namespace NETCommon
{
    /// <summary>
    /// The Tracer class provides a wrapper around the .NET 2.0 System.Diagnostics.Trace class.  It exposes the ability to write
    /// to the output window of the attached debugger.
    /// </summary>
    public static class Tracer
    {
        /// <summary>
        /// Traces a formatted string out to the attached debugger using System.Diagnostics.Trace
        /// </summary>
        /// <param name="format">String format</param>
        /// <param name="args">Optional format arguments for the format</param>
        public static void Trace(string format, params object[] args)
        {
            // With no args the format still goes through string.Format, so literal braces must be
            // doubled.
            System.Diagnostics.Trace.WriteLine(string.Format(format, args));
        }
    }
}
