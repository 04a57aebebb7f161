using System;

namespace Handlers
{
    /// <summary>
    /// Records an exception, with the values in play where it was caught, to the trace listeners.
    /// </summary>
    internal static class ErrorHandler
    {
        internal static void RecordException(Exception ex, params object[] values)
        {
            System.Diagnostics.Trace.TraceError("{0} [{1}]", ex, string.Join(", ", values));
        }
    }
}
