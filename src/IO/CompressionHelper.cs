/*
 * Converts text to and from a compact Base64 string. Compress runs the UTF-8 bytes through GZip
 * and puts the uncompressed byte length in front as four bytes before Base64 encoding. Decompress
 * reads that length to size its output buffer, then inflates the rest. Input to Decompress must
 * therefore have the layout Compress produces.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;

namespace Quasaren.Core.IO
{
    public static class CompressionHelper
    {
        /// <summary>
        /// Permet de compresser un texte pour le rendre plus optimiser
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Compress(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            using (var ms = new MemoryStream())
            {
                // With leaveOpen set to true, disposing the GZip stream flushes the compressed
                // data without closing ms, which is read back right after.
                using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    zip.Write(buffer, 0, buffer.Length);
                }
                // Rewinds so the compressed data is read from its start.
                ms.Position = 0;
                MemoryStream outStream = new MemoryStream();

                byte[] compressed = new byte[ms.Length];
                ms.Read(compressed, 0, compressed.Length);

                // The layout is 4 length bytes followed by the GZip data, so 10 compressed bytes
                // give a 14-byte buffer.
                byte[] gzBuffer = new byte[compressed.Length + 4];
                System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
                // The stored length is the UTF-8 byte count, not the character count, and
                // BitConverter writes it in the machine's byte order.
                System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
                return Convert.ToBase64String(gzBuffer);
            }
        }

        /// <summary>
        /// Permet de décompresser un texte sérialiser
        /// </summary>
        /// <param name="compressedText"></param>
        /// <returns></returns>
        public static string Decompress(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream())
            {
                // This length sizes the output buffer exactly, so the decoded text has precisely
                // the byte count Compress recorded.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                // Only the bytes after the four-byte prefix are GZip data.
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    // Read calls go on until the buffer is full, as one call may return less.
                    int read = 0, count;
                    while (read < buffer.Length && (count = zip.Read(buffer, read, buffer.Length - read)) > 0)
                        read += count;
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }

    }
}
