// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite and GL (Unity engine, not available here):
// textures hold their pixels in memory; PNG files are written and read back; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Texture2D keeps pixels in a Color32 array with row 0 at the bottom; EncodeToPNG writes an
	/// unfiltered 8-bit RGBA PNG, and LoadImage reads back 8-bit RGB or RGBA PNGs without
	/// interlacing, undoing row filters.
	/// </summary>
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		public Texture() { }

		public virtual int width { get; set; } = 4;
		public virtual int height { get; set; } = 4;
	}

	public class Texture2D : Texture
	{
		private Color32[] m_Pixels;

		public Texture2D() : this(4, 4) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipChain is ignored and no mipmap levels are kept, unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		private void Resize(int w, int h)
		{
			base.width = Math.Max(1, w);
			base.height = Math.Max(1, h);
			m_Pixels = new Color32[base.width * base.height];
		}

		public Color GetPixel(int x, int y) { return m_Pixels[Clamp(y, height) * width + Clamp(x, width)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				m_Pixels[y * width + x] = color;
			}
		}
		/// <summary>
		/// Does nothing: Unity uploads the pixels to the GPU here.
		/// </summary>
		public void Apply() { }

		private static int Clamp(int v, int size) { return v < 0 ? 0 : (v >= size ? size - 1 : v); }

		public byte[] EncodeToPNG()
		{
			int w = width, h = height;
			byte[] raw = new byte[h * (w * 4 + 1)];
			int o = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[o++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color32 c = m_Pixels[y * w + x];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, w);
			WriteInt(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true))
			{
				zs.Write(raw, 0, raw.Length);
			}
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// Unity also decodes JPG and any PNG and honours markNonReadable; here JPG gives false,
		/// markNonReadable is ignored, and a PNG that isn't 8-bit RGB or RGBA without interlacing
		/// gives true with all pixels zero.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
			{
				return false;
			}
			int w = ReadInt(data, 16), h = ReadInt(data, 20);
			int depth = data[24], colorType = data[25], interlace = data[28];
			Resize(w, h);
			format = TextureFormat.RGBA32;
			int bpp = colorType == 6 ? 4 : (colorType == 2 ? 3 : 0);
			if (depth != 8 || bpp == 0 || interlace != 0)
			{
				return true;
			}
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;)
			{
				int len = ReadInt(data, p);
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (type == "IDAT")
				{
					idat.Write(data, p + 8, len);
				}
				p += 12 + len;
			}
			idat.Position = 0;
			MemoryStream rawStream = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
			{
				zs.CopyTo(rawStream);
			}
			byte[] raw = rawStream.ToArray();
			int stride = w * bpp;
			byte[] prev = new byte[stride];
			byte[] line = new byte[stride];
			for (int row = 0; row < h && (row + 1) * (stride + 1) <= raw.Length; row++)
			{
				int filter = raw[row * (stride + 1)];
				Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
					line[i] = (byte)(line[i] + add);
				}
				int y = h - 1 - row;
				for (int x = 0; x < w; x++)
				{
					int s = x * bpp;
					m_Pixels[y * w + x] = new Color32(line[s], line[s + 1], line[s + 2], bpp == 4 ? line[s + 3] : (byte)255);
				}
				byte[] t = prev; prev = line; line = t;
			}
			return true;
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
		}

		private static int ReadInt(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		private static void WriteInt(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }

		private static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + body.Length; i++)
			{
				crc ^= i < 8 ? head[i] : body[i - 8];
				for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			}
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }

		public int depth { get; set; }
	}

	public class Sprite : Object
	{
		public Sprite() { texture = new Texture2D(4, 4); rect = new Rect(0f, 0f, 4f, 4f); pivot = new Vector2(2f, 2f); }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
		}
	}

	public static class GL
	{
		/// <summary>
		/// Does nothing; Unity clears the active render target.
		/// </summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
