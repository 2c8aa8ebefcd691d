/*
 * Builds a 1x1 fully transparent RGBA PNG in memory: the signature, then IHDR, IDAT and IEND
 * chunks, each written as a big-endian length, the type, the data and a CRC-32 over type and data.
 * Each call returns a new array, which Builder XORs in place for every card picture.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DataBuild
{
    /// <summary>A 1x1 transparent PNG, the blank image that stands for card art.</summary>
    public static class Png
    {
        public static byte[] Blank()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] ihdr = new byte[13];
                BigEndian(ihdr, 0, 1);          // width
                BigEndian(ihdr, 4, 1);          // height
                ihdr[8] = 8;                    // bit depth
                // Colour type 6 at bit depth 8 gives four bytes per pixel; compression, filter and
                // interlace bytes stay 0.
                ihdr[9] = 6;                    // RGBA
                Chunk(ms, "IHDR", ihdr);
                // One scanline is a filter-type byte followed by four RGBA bytes, all zero here,
                // so the pixel is transparent black.
                Chunk(ms, "IDAT", Deflate(new byte[] { 0, 0, 0, 0, 0 }));   // filter 0 + one clear pixel
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        private static byte[] Deflate(byte[] raw)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // IDAT needs zlib framing (header and Adler-32), which ZLibStream adds; z is
                // disposed before ToArray so its final block is flushed, and leaveOpen keeps ms
                // readable.
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                    z.Write(raw, 0, raw.Length);
                return ms.ToArray();
            }
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            // The CRC covers the type and data but not the length field.
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            s.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            BigEndian(crc, 0, Crc32(typeAndData));
            s.Write(crc, 0, 4);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            // Bitwise reflected CRC-32 with polynomial 0xEDB88320, starting from all ones and
            // inverted at the end, as PNG requires.
            uint crc = 0xFFFFFFFF;
            foreach (byte d in data)
            {
                crc ^= d;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
