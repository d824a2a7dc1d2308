/*
 * Packs text into GZip bytes and back. UnzipContent must be given the same encoding that
 * ZipContent used, because the bytes do not record it.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// GZip packing of text, used for the client configuration bundle.
    /// </summary>
    public static class CompressionHelper
    {
        public static byte[] ZipContent(string content, Encoding encoding)
        {
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] bytes = encoding.GetBytes(content);
                    zip.Write(bytes, 0, bytes.Length);
                }
                // This runs after the GZip stream is disposed, which writes its last block and
                // trailer. Disposing also closes output, but MemoryStream.ToArray still works on a
                // closed stream.
                return output.ToArray();
            }
        }

        public static string UnzipContent(byte[] zipped, Encoding encoding)
        {
            using (var zip = new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                zip.CopyTo(output);
                return encoding.GetString(output.ToArray());
            }
        }
    }
}
