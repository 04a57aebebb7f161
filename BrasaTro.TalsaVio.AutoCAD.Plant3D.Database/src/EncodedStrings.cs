using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    /// <summary>
    /// The hidden string table is not part of this source: every lookup throws.
    /// </summary>
    internal static class EncodedStrings
    {
        internal static string Get(int id)
        {
            throw new NotSupportedException("The hidden string table is not part of this source.");
        }
    }
}
