// Stand-in for Unity's UnityEngine.Texture, Texture2D, TextureFormat and
// Graphics.CopyTexture: textures hold a real pixel array; LoadImage reads a PNG's size from its IHDR header.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		// A blank 1x1 texture (the placeholder for art that is not here).
		internal Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipChain is ignored: one level of pixels is held, where Unity would allocate a full mip
		/// chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Allocate(width, height);
		}

		public TextureFormat format { get; private set; }

		void Allocate(int w, int h)
		{
			m_Width = Math.Max(0, w);
			m_Height = Math.Max(0, h);
			m_Pixels = new Color[m_Width * m_Height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}
		// Only mip level 0 is held.
		public Color[] GetPixels(int miplevel) { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, m_Pixels, (y + j) * m_Width + x, blockWidth);
		}
		/// <summary>
		/// An empty body: with no GPU copy to upload to, SetPixel and SetPixels already write the
		/// array that GetPixels and EncodeToPNG read.
		/// </summary>
		public void Apply() { }

		// Reads the size from a PNG's IHDR chunk (or a JPEG's SOF marker); the pixels are left blank.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
			{
				// Unity shows a small "?" texture for data it cannot read.
				Allocate(8, 8);
				return false;
			}
			// The format stays as constructed, whereas Unity switches it to suit the decoded
			// image.
			Allocate(w, h);
			return true;
		}
		static bool ImageSize(byte[] data, out int w, out int h)
		{
			w = h = 0;
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				w = BigEndian(data, 16);
				h = BigEndian(data, 20);
				return w > 0 && h > 0;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
		static int BigEndian(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

		// A real PNG of the pixels (RGBA, 8 bits a channel, rows top first).
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color c = m_Pixels[y * m_Width + x];
					raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b)); raw.WriteByte(ToByte(c.a));
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			PutBigEndian(ihdr, 0, m_Width); PutBigEndian(ihdr, 4, m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			var z = new MemoryStream();
			using (var zl = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zl);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		static void PutBigEndian(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; PutBigEndian(len, 0, data.Length); s.Write(len, 0, 4);
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			var crc = new byte[4]; PutBigEndian(crc, 0, (int)Crc32(body)); s.Write(crc, 0, 4);
		}
		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}

		internal static void CopyRegion(Texture2D src, int srcX, int srcY, int w, int h, Texture2D dst, int dstX, int dstY)
		{
			if (srcX < 0 || srcY < 0 || srcX + w > src.m_Width || srcY + h > src.m_Height
				|| dstX < 0 || dstY < 0 || dstX + w > dst.m_Width || dstY + h > dst.m_Height)
			{
				Debug.LogError("Graphics.CopyTexture called with region not fitting in the source or destination texture");
				return;
			}
			for (int j = 0; j < h; j++)
				Array.Copy(src.m_Pixels, (srcY + j) * src.m_Width + srcX, dst.m_Pixels, (dstY + j) * dst.m_Width + dstX, w);
		}
	}

	public static class Graphics
	{
		// Copies a region of pixels from one texture to another (both Texture2D here).
		public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight,
			Texture dst, int dstElement, int dstMip, int dstX, int dstY)
		{
			// srcElement, srcMip, dstElement and dstMip are ignored. Any texture other than
			// Texture2D throws here, where Unity also copies other texture types.
			var s = src as Texture2D;
			var d = dst as Texture2D;
			if (s == null || d == null) throw new ArgumentException("Graphics.CopyTexture: only Texture2D is held here");
			Texture2D.CopyRegion(s, srcX, srcY, srcWidth, srcHeight, d, dstX, dstY);
		}
	}
}
