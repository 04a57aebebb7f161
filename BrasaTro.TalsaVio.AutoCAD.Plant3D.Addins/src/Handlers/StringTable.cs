namespace Handlers
{
    /// <summary>
    /// Serves the hidden strings that the code names by number.
    /// </summary>
    internal static class StringTable
    {
        internal static string DecodeString(int id)
        {
            throw new System.NotSupportedException("The hidden string table is not part of this source (string " + id + ").");
        }
    }
}
