/*
 * Turns an embedded resource stream into a byte array, with a leading flags byte choosing the
 * steps. Bit 0x2 means the rest is DES-decrypted with an IV and key stored right after the flag.
 * Bit 0x8 means the data, decrypted or not, is then inflated with Deflate, and with neither bit
 * the remaining bytes are returned as read. The decrypt and inflate MemoryStreams are static and
 * reused, so every call runs under one shared lock. ResourceStrings calls this once from its
 * static constructor.
 */
namespace EventDelegates
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.IO;
    using System.IO.Compression;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    internal class ResourceDecryptor
    {
        #region Fields

        /// <summary>
        /// Holds decrypted bytes across calls. It is created on the first encrypted resource and
        /// afterwards only has its Position reset, not reallocated.
        /// </summary>
        private static MemoryStream decryptBuffer;
        private static MemoryStream inflateBuffer;
        /// <summary>
        /// Lock object held by DecodeResource for its whole body, so the two shared buffers are
        /// never used by two callers at once.
        /// </summary>
        private static object syncRoot;

        /// <summary>
        /// Sentinels set by the static constructor: Int32.MaxValue for the decrypt size means size
        /// the buffer from the input stream length, and Int32.MinValue for the inflate size means
        /// twice the input length; any other value is used directly as the initial capacity.
        /// </summary>
        private static int decryptBufferSize;
        private static int inflateBufferSize;

        #endregion Fields

        #region Constructors

        static ResourceDecryptor()
        {
            decryptBufferSize = Int32.MaxValue;
            inflateBufferSize = Int32.MinValue;

            decryptBuffer = null;
            inflateBuffer = null;
            syncRoot = new object();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the eight bytes of the assembly's public key token in the order their hex digits
        /// appear in its full name, or null when the name has no token, the token is written as
        /// null, or parsing fails. For example, the token d90a7c77eed33d4d parses to one Int64, and
        /// on a little-endian machine BitConverter gives its bytes lowest first, so reversing them
        /// puts 0xD9 at index 0.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            string fullName = null;
            int index = 0;
            string tokenText = null;
            long tokenValue = 0;
            byte[] tokenBytes = null;
            byte[] result = null;

            try
            {
                try
                {
                    // assembly full name
                    // will be something like
                    // myAssembly, Version=1.0.0.0, Culture=neutral, PublicKeyToken=d90a7c77eed33d4d

                    fullName = assembly.FullName;

                    // The mixed-case spelling is tried first, then the all-lowercase one.
                    index = fullName.IndexOf("PublicKeyToken=");

                    if (index < 0)
                    {
                        index = fullName.IndexOf("publickeytoken=");
                    }

                    if (index < 0)
                    {
                        result = null;
                        return result;
                    }

                    // get the token value
                    index += 15;
                    // After skipping the 15 characters of the key text, an n or N means the token
                    // reads null, so there is no key to return.
                    if (fullName[index] == 'n' || fullName[index] == 'N')
                    {
                        // public token null
                        result = null;
                        return result;
                    }

                    // Substring throws if fewer than 16 characters follow, and Int64.Parse throws
                    // on a non-hex digit; the empty catch turns both into the null return below.
                    tokenText = fullName.Substring(index, 16);

                    // convert to binary
                    tokenValue = Int64.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                    tokenBytes = BitConverter.GetBytes(tokenValue);
                    Array.Reverse(tokenBytes);

                    result = tokenBytes;
                    return result;
                }
                catch
                {
                }
                return null;
            }
            catch (Exception ex)
            {
                ExceptionLog.Report(ex, assembly, fullName, index, tokenText, tokenValue, tokenBytes, result);
                throw;
            }
        }

        /// <summary>
        /// The stream must support Length and Position, because both bound the decrypt loop and the
        /// final raw read. When bit 0x2 is set, the layout is the flag byte, an 8-byte IV, an
        /// 8-byte key, then ciphertext to the end of the stream.
        /// </summary>
        internal static byte[] DecodeResource(Stream stream)
        {
            Stream input = null;
            MemoryStream output = null;
            byte flags = 0;
            DESCryptoServiceProvider des = null;
            byte[] iv = null;
            byte[] key = null;
            bool keyIsEmpty = false;
            byte keyByte = 0;
            ICryptoTransform decryptor = null;
            int inputBlockSize = 0;
            byte[] outputBlock = null;
            byte[] inputBlock = null;
            int position = 0;
            int transformedCount = 0;
            byte[] finalBlock = null;
            DeflateStream inflater = null;
            int chunkSize = 0;
            int bytesRead = 0;
            byte[] chunk = null;
            byte[] raw = null;
            byte[] result = null;
            object lockObject = null;
            byte[] keyBytes = null;
            int keyIndex = 0;

            try
            {
                // The lock is taken before the first read and released in the finally, so the
                // static buffers and their positions belong to one call at a time.
                Monitor.Enter(lockObject = syncRoot);
                try
                {
                    input = stream;
                    output = null;

                    // first byte is the numeric flags
                    flags = (byte)stream.ReadByte();

                    if ((flags & 0x2) != 0)
                    {
                        // encrypted - first eight bytes are the IV
                        des = new DESCryptoServiceProvider();

                        // read in the IV
                        iv = new byte[8];
                        stream.Read(iv, 0, 8);

                        des.IV = iv;

                        // read in the key
                        key = new byte[8];
                        int keyBytesRead = stream.Read(key, 0, 8);

                        // check whether the stored key is all zeros
                        keyIsEmpty = true;
                        // Any nonzero stored key byte keeps the stored key. If there is none, the
                        // key is replaced below by the executing assembly's public key token.
                        keyBytes = key;
                        for (keyIndex = 0; keyIndex < keyBytes.Length; keyIndex++)
                        {
                            keyByte = keyBytes[keyIndex];
                            if (keyByte != 0)
                            {
                                keyIsEmpty = false;
                                break;
                            }
                        }

                        // retrieve the key from the assembly public key
                        if (keyIsEmpty)
                        {
                            key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                        }

                        // DES requires an 8-byte key, so a null from GetPublicKeyToken, as for an
                        // assembly without a token, makes this assignment throw into the report
                        // path.
                        des.Key = key;

                        // initialize the output stream
                        // reuse memory stream if available
                        if (decryptBuffer == null)
                        {
                            // On the first encrypted call the initial capacity comes from the
                            // whole stream length, which is at least the ciphertext length.
                            if (decryptBufferSize == Int32.MaxValue)
                            {
                                decryptBuffer = new MemoryStream((int)stream.Length);
                            }
                            else
                            {
                                decryptBuffer = new MemoryStream(decryptBufferSize);
                            }
                        }

                        decryptBuffer.Position = 0;

                        decryptor = des.CreateDecryptor();
                        inputBlockSize = decryptor.InputBlockSize;
                        int outputBlockSize = decryptor.OutputBlockSize;
                        outputBlock = new byte[decryptor.OutputBlockSize];
                        inputBlock = new byte[decryptor.InputBlockSize];
                        // position advances one block per loop pass instead of by the bytes each
                        // Read actually returned.
                        position = (int)stream.Position;

                        // decrypt in block sizes from input stream to output stream
                        while (position + inputBlockSize < stream.Length)
                        {
                            int blockBytesRead = stream.Read(inputBlock, 0, inputBlockSize);
                            transformedCount = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                            decryptBuffer.Write(outputBlock, 0, transformedCount);
                            position = position + inputBlockSize;
                        }

                        // read and decrypt the rest
                        stream.Read(inputBlock, 0, (int)(stream.Length - position));
                        finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(stream.Length - position));
                        decryptBuffer.Write(finalBlock, 0, finalBlock.Length);

                        // now set the output stream as the input
                        input = decryptBuffer;
                        input.Position = 0;
                        output = decryptBuffer;
                    }
                    // When the data is not encrypted, input is still the original stream, already
                    // past the flag byte, so Deflate reads straight from it.
                    if ((flags & 0x8) != 0)
                    {
                        // compressed
                        try
                        {
                            // reuse memory stream if available
                            if (inflateBuffer == null)
                            {
                                if (inflateBufferSize == Int32.MinValue)
                                {
                                    inflateBuffer = new MemoryStream((int)input.Length * 2);
                                }
                                else
                                {
                                    inflateBuffer = new MemoryStream(inflateBufferSize);
                                }
                            }

                            inflateBuffer.Position = 0;

                            inflater = new DeflateStream(input, CompressionMode.Decompress);

                            // The data is read in 1000-byte chunks, and the loop ends after the
                            // first read that returns fewer than 1000 bytes.
                            chunkSize = 1000;
                            chunk = new byte[chunkSize];

                            do
                            {
                                bytesRead = inflater.Read(chunk, 0, chunkSize);
                                if (bytesRead > 0)
                                {
                                    inflateBuffer.Write(chunk, 0, bytesRead);
                                }
                            } while (bytesRead >= chunkSize);

                            // This is set only once the loop finishes. If inflation throws, the
                            // empty catch leaves output as it was: the decrypted buffer, or null
                            // for unencrypted data, in which case the unread rest of the stream is
                            // returned below.
                            output = inflateBuffer;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // ToArray copies the buffer's contents into a new array, so the caller never
                    // holds the shared MemoryStream.
                    if (output != null)
                    {
                        result = output.ToArray();
                    }
                    else
                    {
                        // This branch runs when neither step produced output, and the bytes after
                        // the current stream position are returned as they are.
                        raw = new byte[stream.Length - stream.Position];
                        int rawBytesRead = stream.Read(raw, 0, raw.Length);

                        result = raw;
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Every local is placed in a fixed slot so the report shows how far decoding got
                // before the exception is rethrown.
                object[] state = new object[25];
                state[0] = stream;
                state[1] = input;
                state[2] = output;
                state[3] = flags;
                state[4] = des;
                state[5] = iv;
                state[6] = key;
                state[7] = keyIsEmpty;
                state[8] = keyByte;
                state[9] = decryptor;
                state[10] = inputBlockSize;
                state[11] = outputBlock;
                state[12] = inputBlock;
                state[13] = position;
                state[14] = transformedCount;
                state[15] = finalBlock;
                state[16] = inflater;
                state[17] = chunkSize;
                state[18] = bytesRead;
                state[19] = chunk;
                state[20] = raw;
                state[21] = result;
                state[22] = lockObject;
                state[23] = keyBytes;
                state[24] = keyIndex;
                ExceptionLog.Report(ex, state);
                throw;
            }
        }

        #endregion Methods
    }
}
