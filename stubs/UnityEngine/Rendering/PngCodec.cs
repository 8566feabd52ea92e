// Stands in for the Unity engine's PNG encoding/decoding behind Texture2D.EncodeToPNG/LoadImage (8-bit, non-interlaced PNG).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        public static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            var header = new byte[13];
            WriteBE(header, 0, (uint)width);
            WriteBE(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", zipped.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return null;
            int pos = 8, depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBE(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + len > data.Length) return null;
                if (type == "IHDR")
                {
                    width = (int)ReadBE(data, start);
                    height = (int)ReadBE(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE") palette = Slice(data, start, len);
                else if (type == "tRNS") alpha = Slice(data, start, len);
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0 || width <= 0 || height <= 0) return null;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] buf = raw.ToArray();
            int stride = width * channels;
            if (buf.Length < (stride + 1) * height) return null;
            var prev = new byte[stride];
            var line = new byte[stride];
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int f = buf[y * (stride + 1)];
                Array.Copy(buf, y * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(line[i] + add);
                }
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color32 px;
                    if (colorType == 0) px = new Color32(line[o], line[o], line[o], 255);
                    else if (colorType == 4) px = new Color32(line[o], line[o], line[o], line[o + 1]);
                    else if (colorType == 2) px = new Color32(line[o], line[o + 1], line[o + 2], 255);
                    else if (colorType == 6) px = new Color32(line[o], line[o + 1], line[o + 2], line[o + 3]);
                    else
                    {
                        int k = line[o];
                        if (palette == null || k * 3 + 2 >= palette.Length) return null;
                        px = new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], alpha != null && k < alpha.Length ? alpha[k] : (byte)255);
                    }
                    pixels[(height - 1 - y) * width + x] = px;
                }
                var t = prev; prev = line; line = t;
            }
            return pixels;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static byte[] Slice(byte[] data, int start, int len)
        {
            var r = new byte[len];
            Array.Copy(data, start, r, 0, len);
            return r;
        }

        private static uint ReadBE(byte[] d, int o) { return (uint)(d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]); }

        private static void WriteBE(byte[] d, int o, uint v)
        {
            d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)body.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            var crcBytes = new byte[4];
            WriteBE(crcBytes, 0, Crc(head, 4, 4, body));
            s.Write(crcBytes, 0, 4);
        }

        private static uint Crc(byte[] head, int off, int len, byte[] body)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = off; i < off + len; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in body) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
