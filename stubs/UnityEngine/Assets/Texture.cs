// Stand-in for UnityEngine textures and Graphics (Unity engine): pixel data kept, no GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;
        protected Color[] m_Pixels;
        private Texture m_PixelsOwner;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        internal Color[] pixels
        {
            get
            {
                if (m_Pixels == null)
                {
                    m_Pixels = new Color[Math.Max(0, m_Width) * Math.Max(0, m_Height)];
                    m_PixelsOwner = this;
                }
                else if (!ReferenceEquals(m_PixelsOwner, this))
                {
                    // A copy (Instantiate) gets the original's pixels in an array of its own.
                    m_Pixels = (Color[])m_Pixels.Clone();
                    m_PixelsOwner = this;
                }
                return m_Pixels;
            }
        }
    }

    // Pixels are kept on the CPU side only, bottom row first, as Unity orders them.
    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        /// <summary>
        /// The format and mipChain arguments are ignored, so pixels are always kept as Color values
        /// with no mip levels, unlike Unity, which stores them in the given format and builds a mip
        /// chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        // Copies a block of the active render texture (or of the screen, where nothing is ever
        // drawn, so black) to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int startX = Mathf.FloorToInt(source.x);
            int startY = Mathf.FloorToInt(source.y);
            int w = Mathf.FloorToInt(source.width);
            int h = Mathf.FloorToInt(source.height);
            Color[] target = pixels;
            for (int y = 0; y < h; y++)
            {
                int ty = destY + y;
                if (ty < 0 || ty >= m_Height)
                {
                    continue;
                }
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x;
                    if (tx < 0 || tx >= m_Width)
                    {
                        continue;
                    }
                    Color c = Color.black;
                    if (from != null)
                    {
                        int sx = startX + x;
                        int sy = startY + y;
                        if (sx >= 0 && sy >= 0 && sx < from.width && sy < from.height)
                        {
                            c = from.pixels[sy * from.width + sx];
                        }
                    }
                    target[ty * m_Width + tx] = c;
                }
            }
        }

        // There is no GPU copy to upload to.
        public void Apply()
        {
        }

        // A real PNG: 8-bit RGBA, rows top first, zlib-compressed.
        public byte[] EncodeToPNG()
        {
            Color[] source = pixels;
            byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
            int index = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[index++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = source[y * m_Width + x];
                    raw[index++] = ToByte(c.r);
                    raw[index++] = ToByte(c.g);
                    raw[index++] = ToByte(c.b);
                    raw[index++] = ToByte(c.a);
                }
            }
            byte[] compressed;
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(memory, CompressionLevel.Optimal))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = memory.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)m_Width);
                WriteBigEndian(header, 4, (uint)m_Height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static byte ToByte(float value)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, data);
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, ~crc);
            stream.Write(crcBytes, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        /// <summary>
        /// The depth argument is ignored, unlike Unity, where it sets the bits of the render
        /// texture's depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        // The render texture that ReadPixels reads from; null stands for the screen.
        public static RenderTexture active { get; set; }
    }

    public static class Graphics
    {
        // No shaders run here: the destination keeps its pixels.
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }
}
