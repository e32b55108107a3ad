// Stand-in for the Unity engine's textures: blank pixels, a real PNG encoder, PNG size reading (stubs/UnityEngine).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture : Object
	{
		[SerializeField]
		internal int m_Width;
		[SerializeField]
		internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}
	}

	public class Texture2D : Texture
	{
		private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static readonly uint[] CrcTable = BuildCrcTable();

		// Row 0 is the bottom row, as in the engine.
		private Color32[] pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		/// <summary>
		/// Format and mip chain are ignored here, unlike Unity, which creates the texture in that
		/// format and with mipmaps when asked.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		private void Resize(int w, int h)
		{
			m_Width = Math.Max(1, w);
			m_Height = Math.Max(1, h);
			pixels = new Color32[m_Width * m_Height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = new Color32(0, 0, 0, 255);
			}
		}

		// Copies a block of the active render texture (or the screen), which is always blank here.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int px = destX + x, py = destY + y;
					if (px >= 0 && py >= 0 && px < m_Width && py < m_Height)
					{
						pixels[py * m_Width + px] = new Color32(0, 0, 0, 255);
					}
				}
			}
		}

		/// <summary>
		/// Empty here; Unity's Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// An 8-bit RGB PNG of the pixels, top row first.
		public byte[] EncodeToPNG()
		{
			// Alpha is always dropped here, while Unity's PNG of a format with alpha, such as the
			// default RGBA32, keeps it.
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0); // filter: none
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = pixels[y * m_Width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			MemoryStream png = new MemoryStream();
			png.Write(PngSignature, 0, PngSignature.Length);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)m_Width);
			WriteBigEndian(header, 4, (uint)m_Height);
			header[8] = 8; // bit depth
			header[9] = 2; // colour type: RGB
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Takes the size from a PNG header; the pixels stay blank. Other data is refused.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
			{
				return false;
			}
			for (int i = 0; i < PngSignature.Length; i++)
			{
				if (data[i] != PngSignature[i])
				{
					return false;
				}
			}
			int w = ReadBigEndian(data, 16), h = ReadBigEndian(data, 20);
			if (w <= 0 || h <= 0 || w > 16384 || h > 16384)
			{
				return false;
			}
			Resize(w, h);
			return true;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[12 + data.Length];
			WriteBigEndian(buf, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
			Array.Copy(data, 0, buf, 8, data.Length);
			WriteBigEndian(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length));
			s.Write(buf, 0, buf.Length);
		}

		private static uint[] BuildCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		private static uint Crc32(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
			{
				crc = CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}

		private static void WriteBigEndian(byte[] buf, int offset, uint value)
		{
			buf[offset] = (byte)(value >> 24);
			buf[offset + 1] = (byte)(value >> 16);
			buf[offset + 2] = (byte)(value >> 8);
			buf[offset + 3] = (byte)value;
		}

		private static int ReadBigEndian(byte[] buf, int offset)
		{
			return (buf[offset] << 24) | (buf[offset + 1] << 16) | (buf[offset + 2] << 8) | buf[offset + 3];
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		/// <summary>
		/// The depth argument is ignored here; in Unity it sets the bits of the depth buffer.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		internal static void ResetState()
		{
			active = null;
		}
	}
}
