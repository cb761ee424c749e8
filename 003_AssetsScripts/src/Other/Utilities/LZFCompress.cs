/*
 * Compresses and decompresses byte arrays with raw Deflate from System.IO.Compression, favouring
 * speed over size. Decompress expects data in the format Compress produces.
 */
using System.IO;
using System.IO.Compression;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// Compresses data sent over the network
    /// </summary>
    public static class LZFCompress
    {
        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Fastest))
                {
                    deflate.Write(data, 0, data.Length);
                }
                // Read after the DeflateStream is disposed, because disposing writes the final
                // compressed block. ToArray still works on the MemoryStream it closed.
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                inflate.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
