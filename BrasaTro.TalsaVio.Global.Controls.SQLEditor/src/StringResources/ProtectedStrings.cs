/*
 * Decodes one embedded resource into a byte table, once, in the static constructor, and then
 * serves strings from that table by byte offset. Each entry is a length prefix followed by that
 * many bytes of UTF-16 text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace StringResources
{
	internal class ProtectedStrings
	{
		static ProtectedStrings()
		{
			if (ProtectedStrings.Data == null)
			{
				// The resource name is stored base64-encoded and turned back into a UTF-8 string
				// before the lookup.
				string text = "Y21zZ1NxbEVkaXRvckNvbnRyb2xjbXNnU3FsRWRpdG9yQ29udHJvbA==";
				byte[] array = Convert.FromBase64String(text);
				text = Encoding.UTF8.GetString(array, 0, array.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				ProtectedStrings.Data = ResourceDecoder.Decode(manifestResourceStream);
			}
		}

		internal static string Get(int offset)
		{
			int length = 0;
			// A clear top bit means a one-byte length of 0 to 127. The prefix 10 gives a two-byte
			// 14-bit length, so 0x85 0x10 yields (0x05<<8)|0x10 = 1296 bytes, or 648 characters.
			// The prefix 11 gives a four-byte 30-bit length.
			if ((ProtectedStrings.Data[offset] & 128) == 0)
			{
				length = ProtectedStrings.Data[offset];
				offset++;
			}
			else if ((ProtectedStrings.Data[offset] & 64) == 0)
			{
				length = ((ProtectedStrings.Data[offset] & 127) << 8);
				length |= ProtectedStrings.Data[offset + 1];
				offset += 2;
			}
			else
			{
				length = ((ProtectedStrings.Data[offset] & 63) << 24);
				length |= ProtectedStrings.Data[offset + 1] << 16;
				length |= ProtectedStrings.Data[offset + 2] << 8;
				length |= ProtectedStrings.Data[offset + 3];
				offset += 4;
			}
			if (length < 1)
			{
				return string.Empty;
			}
			string text = Encoding.Unicode.GetString(ProtectedStrings.Data, offset, length);
			// Interning returns one shared instance for equal text, so repeated calls for the same
			// offset yield the same string object.
			return string.Intern(text);
		}

		internal static readonly byte[] Data;
	}
}
