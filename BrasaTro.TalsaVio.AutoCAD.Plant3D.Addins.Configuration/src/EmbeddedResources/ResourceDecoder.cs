// The hidden resource decoder: its encoding is not part of this source, so reading throws.
using System;
using System.IO;
namespace EmbeddedResources
{
    internal static class ResourceDecoder
    {
        internal static byte[] ReadResource(Stream stream)
        {
            throw new NotSupportedException("The hidden resource encoding is not part of this source.");
        }
    }
}
