/*
 * Serves strings from a length-prefixed table stored in an embedded resource. The static
 * constructor turns the base64-encoded resource name back into text, opens that resource, and
 * decodes it once through ResourceDecryptor. ReadInternedString then reads one entry at a byte
 * offset, as the converters do for their error messages.
 */
namespace EventDelegates
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    internal class ResourceStrings
    {
        /// <summary>
        /// Holds the whole decoded table, which is loaded once when the class is first used and
        /// shared by every lookup.
        /// </summary>
        internal static readonly byte[] ResourceBytes;

        static ResourceStrings()
        {
            if (ResourceBytes == null)
            {
                string resourceName = "Y21zQWNQM2ROd1NXY21zQWNQM2ROd1NX";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                ResourceBytes = ResourceDecryptor.DecodeResource(resourceStream);
            }
        }

        #region Methods

        /// <summary>
        /// The length prefix is 1 byte if its top bit is clear (0 to 127), 2 bytes if the top bits
        /// are 10, giving a 14-bit length, or 4 bytes if they are 11, giving a 30-bit length.
        /// Example: prefix bytes 0x81 0x04 give (0x01&lt;&lt;8)|0x04 = 260 bytes, or 130 UTF-16
        /// characters read from offset+2.
        /// </summary>
        internal static string ReadInternedString(int offset)
        {
            int length = 0;
            string text = null;

            try
            {
                // decode the length of the string in bytes
                length = 0;
                if ((ResourceBytes[offset] & 0x80) == 0)
                {
                    length = ResourceBytes[offset];
                    offset++;
                }
                else if ((ResourceBytes[offset] & 0x40) == 0)
                {
                    length = (ResourceBytes[offset] & ~0x80) << 8;
                    length |= ResourceBytes[offset + 1];
                    offset = offset + 2;
                }
                else
                {
                    length = (ResourceBytes[offset] & ~0xC0) << 24;
                    length |= ResourceBytes[offset + 1] << 16;
                    length |= ResourceBytes[offset + 2] << 8;
                    length |= ResourceBytes[offset + 3];
                    offset = offset + 4;
                }

                // A zero length returns an empty string without decoding.
                if (length < 1)
                {
                    return string.Empty;
                }

                // decode the string
                text = Encoding.Unicode.GetString(ResourceBytes, offset, length);

                // Interning makes repeated reads of the same entry return one shared instance.
                return string.Intern(text);
            }
            catch (Exception ex)
            {
                ExceptionLog.Report(ex, offset, length, text);
                throw;
            }
        }

        #endregion Methods
    }
}
