// The hidden string table: its encoded data is not part of this source, so every lookup throws.
using System;
namespace EmbeddedResources
{
    internal static class StringTable
    {
        internal static string GetString(int index)
        {
            throw new NotSupportedException("The hidden string table is not part of this source.");
        }
    }
}
