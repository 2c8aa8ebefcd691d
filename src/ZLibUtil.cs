/*
 * Compresses or decompresses a byte array in place through the ref parameter, using a zlib stream
 * over a memory buffer. On any exception the array becomes null, so callers need a null check.
 */
using System;
using System.IO;
using Ionic.Zlib;

public class ZLibUtil
{
    public static void Compress(ref byte[] sourceBytes)
    {
        try
        {
            MemoryStream ms = new MemoryStream();
            ZlibStream zip = new ZlibStream(ms, CompressionMode.Compress, CompressionLevel.Level9);
            zip.Write(sourceBytes, 0, sourceBytes.Length);
            zip.Flush();
            // Disposing the zlib stream before ToArray writes its last compressed block and
            // checksum into ms.
            zip.Dispose();

            sourceBytes = ms.ToArray();
            ms.Dispose();
            zip = null;
            ms = null;
        }
        catch (Exception ex)
        {
            D.log(ex);
            sourceBytes = null;
        }
    }

    public static void DeCompress(ref byte[] sourceBytes)
    {
        try
        {
            MemoryStream ms = new MemoryStream();
            // Writing compressed bytes into a Decompress-mode stream makes it write the inflated
            // bytes to ms.
            ZlibStream zip = new ZlibStream(ms, CompressionMode.Decompress);
            zip.Write(sourceBytes, 0, sourceBytes.Length);
            zip.Flush();
            zip.Dispose();

            sourceBytes = ms.ToArray();
            ms.Dispose();
            zip = null;
            ms = null;
        }
        catch (Exception ex)
        {
            D.log(ex);
            sourceBytes = null;
        }
    }
}
