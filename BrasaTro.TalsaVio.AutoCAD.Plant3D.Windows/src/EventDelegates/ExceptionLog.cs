using System;
using System.Diagnostics;
using System.Linq;

namespace EventDelegates
{
    internal static class ExceptionLog
    {
        /// <summary>
        /// Writes the exception and the values the failing method held to the trace listeners.
        /// </summary>
        internal static void Report(Exception ex, params object[] values)
        {
            Trace.TraceError("{0}{1}[{2}]", ex, Environment.NewLine,
                string.Join(", ", (values ?? new object[0]).Select(v => v == null ? "null" : v.ToString())));
        }
    }
}
