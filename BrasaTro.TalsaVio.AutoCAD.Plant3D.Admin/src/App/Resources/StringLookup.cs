// Stands in for the hidden string table that EmbeddedAssemblyLoader reads; it is not part of this source.
namespace App.Resources
{
    using System;

    internal static class StringLookup
    {
        internal static string Get(int id) => throw new NotSupportedException("The hidden string table is not part of this source.");
    }
}
