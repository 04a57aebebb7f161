using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    /// <summary>
    /// Writes a failure and the values it was called with to the console, as the other database errors are.
    /// </summary>
    internal static class Log
    {
        internal static void Critical(Exception ex, params object[] args)
        {
            Console.WriteLine("CRITICAL: " + ex.Message + " [" + string.Join(", ", args ?? new object[0]) + "]");
        }
    }
}
