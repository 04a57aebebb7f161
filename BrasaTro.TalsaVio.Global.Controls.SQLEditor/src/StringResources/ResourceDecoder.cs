/*
 * Turns an embedded resource stream into a byte array, guided by a leading flags byte. Flag 2
 * means the rest is DES-encrypted, with an 8-byte IV and an 8-byte key stored next in the stream.
 * Flag 8 means the data, after any decryption, is deflate-compressed. The work buffers are static
 * and reused across calls, so Decode holds a lock for its whole run. With neither flag set, the
 * remaining bytes are returned unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;

namespace StringResources
{
	internal class ResourceDecoder
	{
		static ResourceDecoder()
		{
			// These sentinel capacities mean that no size is preset, so the first use sizes each
			// buffer from the input length.
			ResourceDecoder.decryptCapacity = int.MaxValue;
			ResourceDecoder.inflateCapacity = int.MinValue;
			ResourceDecoder.decryptBuffer = null;
			ResourceDecoder.inflateBuffer = null;
			ResourceDecoder.syncRoot = new object();
		}

		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = fullName.IndexOf("publickeytoken=");
				}
				if (index < 0)
				{
					return null;
				}
				// 15 is the length of "PublicKeyToken=", so index now points at the first hex digit.
				index += 15;
				// A token written as "null" starts with n, and the method returns null for it.
				if (fullName[index] == 'n' || fullName[index] == 'N')
				{
					return null;
				}
				// Sixteen hex digits parse to an 8-byte long. BitConverter yields the least
				// significant byte first on little-endian machines, so the reverse restores text
				// order: for example, "0011223344556677" becomes the bytes 00 11 22 … 77.
				string s = fullName.Substring(index, 16);
				long value = long.Parse(s, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(value);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] Decode(Stream input)
		{
			object obj;
			// The lock is needed because decryptBuffer and inflateBuffer are shared by all
			// callers.
			Monitor.Enter(obj = ResourceDecoder.syncRoot);
			try
			{
				Stream stream = input;
				MemoryStream result = null;
				byte flags = (byte)input.ReadByte();
				if ((flags & 2) != 0)
				{
					DESCryptoServiceProvider decryptor = new DESCryptoServiceProvider();
					byte[] iv = new byte[8];
					input.Read(iv, 0, 8);
					decryptor.IV = iv;
					byte[] key = new byte[8];
					input.Read(key, 0, 8);
					bool keyIsEmpty = true;
					foreach (byte keyByte in key)
					{
						if (keyByte != 0)
						{
							keyIsEmpty = false;
							break;
						}
					}
					if (keyIsEmpty)
					{
						key = ResourceDecoder.GetPublicKeyToken(Assembly.GetExecutingAssembly());
					}
					decryptor.Key = key;
					if (ResourceDecoder.decryptBuffer == null)
					{
						if (ResourceDecoder.decryptCapacity == int.MaxValue)
						{
							ResourceDecoder.decryptBuffer = new MemoryStream((int)input.Length);
						}
						else
						{
							ResourceDecoder.decryptBuffer = new MemoryStream(ResourceDecoder.decryptCapacity);
						}
					}
					ResourceDecoder.decryptBuffer.Position = 0L;
					ICryptoTransform cryptoTransform = decryptor.CreateDecryptor();
					int inputBlockSize = cryptoTransform.InputBlockSize;
					int outputBlockSize = cryptoTransform.OutputBlockSize;
					byte[] outputBlock = new byte[outputBlockSize];
					byte[] inputBlock = new byte[inputBlockSize];
					int i;
					// The loop stops while more than one block remains, which leaves the last 1 to
					// InputBlockSize bytes for TransformFinalBlock. For example, with 8-byte
					// blocks, a header ending at 17 and a length of 41, it handles 17–25 and
					// 25–33, then finalizes 33–41.
					for (i = (int)input.Position; i + inputBlockSize < input.Length; i += inputBlockSize)
					{
						input.Read(inputBlock, 0, inputBlockSize);
						int count = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
						ResourceDecoder.decryptBuffer.Write(outputBlock, 0, count);
					}
					input.Read(inputBlock, 0, (int)(input.Length - i));
					byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - i));
					ResourceDecoder.decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
					// Decompression reads from this decrypted buffer, not from the raw input.
					stream = ResourceDecoder.decryptBuffer;
					stream.Position = 0L;
					result = ResourceDecoder.decryptBuffer;
				}
				if ((flags & 8) != 0)
				{
					try
					{
						if (ResourceDecoder.inflateBuffer == null)
						{
							if (ResourceDecoder.inflateCapacity == int.MinValue)
							{
								ResourceDecoder.inflateBuffer = new MemoryStream((int)stream.Length * 2);
							}
							else
							{
								ResourceDecoder.inflateBuffer = new MemoryStream(ResourceDecoder.inflateCapacity);
							}
						}
						ResourceDecoder.inflateBuffer.Position = 0L;
						DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
						int bufferSize = 1000;
						byte[] buffer = new byte[bufferSize];
						int read;
						do
						{
							read = deflateStream.Read(buffer, 0, bufferSize);
							if (read > 0)
							{
								ResourceDecoder.inflateBuffer.Write(buffer, 0, read);
							}
						}
						while (read >= bufferSize);
						result = ResourceDecoder.inflateBuffer;
					}
					catch (Exception)
					{
					}
				}
				if (result != null)
				{
					// ToArray copies the bytes out, so the shared buffer can be reused by the next
					// call.
					return result.ToArray();
				}
				// With no transform applied, the bytes are read from the input's current position,
				// which is just past the flags byte.
				byte[] raw = new byte[input.Length - input.Position];
				input.Read(raw, 0, raw.Length);
				return raw;
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		private static MemoryStream decryptBuffer;

		private static MemoryStream inflateBuffer;

		private static object syncRoot;

		private static int decryptCapacity;

		private static int inflateCapacity;
	}
}
