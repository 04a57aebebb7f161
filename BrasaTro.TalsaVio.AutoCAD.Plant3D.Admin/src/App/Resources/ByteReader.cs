// Stands in for the reader of the encoded embedded resources that EmbeddedAssemblyLoader loads; it is not part of this source.
namespace App.Resources
{
    using System;
    using System.IO;

    internal static class ByteReader
    {
        internal static byte[] ReadAllBytes(Stream stream) => throw new NotSupportedException("The encoded resources are not part of this source.");
    }
}
