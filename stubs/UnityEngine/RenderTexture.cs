// Stand-in for UnityEngine's textures (Texture, Texture2D, RenderTexture): pixel buffers kept in memory, with a real PNG encoder.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }

	public class Texture : Object {
		internal int w, h;
		internal Color[] pixels = new Color[0];

		public int width { get { return w; } }
		public int height { get { return h; } }

		internal void Allocate(int width, int height) {
			width = Math.Max(0, width); height = Math.Max(0, height);
			Color[] p = new Color[width * height];
			for (int y = 0; y < Math.Min(h, height); y++)
				for (int x = 0; x < Math.Min(w, width); x++) p[y * width + x] = pixels[y * w + x];
			w = width; h = height; pixels = p;
		}

		// Scales the other texture's pixels onto this one (nearest pixel).
		internal void CopyFrom(Texture src) {
			if (src.w == 0 || src.h == 0) return;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) pixels[y * w + x] = src.pixels[(y * src.h / h) * src.w + x * src.w / w];
		}
	}

	public class Texture2D : Texture {
		TextureFormat _format;
		bool _mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			_format = format; _mipmap = mipmap; name = "";
			Allocate(width, height);
			// A new Unity texture is opaque white until written to.
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		Color Store(Color c) {
			c = new Color(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b), Mathf.Clamp01(c.a));
			if (!HasAlpha(_format)) c.a = 1f;
			if (_format == TextureFormat.Alpha8) c = new Color(1, 1, 1, c.a);
			return c;
		}
		static bool HasAlpha(TextureFormat f) { return f != TextureFormat.RGB24 && f != TextureFormat.RGB565 && f != TextureFormat.DXT1; }

		public void SetPixel(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = Store(color);
		}

		/// <summary>
		/// Apply does nothing in this stub, because SetPixel writes straight into the kept pixels;
		/// in Unity it uploads the pending pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		// Copies the rectangle of the active RenderTexture (the screen when none: blank) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		/// <summary>
		/// recalculateMipMaps is ignored and no mip levels are kept, whereas Unity rebuilds the mip
		/// maps on Apply when it is true.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			RenderTexture src = RenderTexture.active;
			int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
			int srcW = src != null ? src.w : Screen.width, srcH = src != null ? src.h : Screen.height;
			if (sx < 0 || sy < 0 || sx + sw > srcW || sy + sh > srcH) { Debug.LogError("Trying to read pixels out of bounds"); }
			for (int j = 0; j < sh; j++)
				for (int i = 0; i < sw; i++) {
					int x = sx + i, y = sy + j;
					if (x < 0 || y < 0 || x >= srcW || y >= srcH) continue;
					SetPixel(destX + i, destY + j, src != null ? src.pixels[y * src.w + x] : Color.black);
				}
		}

		// PNG with 8-bit RGB (formats without alpha) or RGBA samples, top row first.
		public byte[] EncodeToPNG() {
			bool alpha = HasAlpha(_format);
			int bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) {
					Color32 c = pixels[y * w + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
					if (bpp == 4) raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)w); BigEndian(ihdr, 4, (uint)h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			if (crcTable == null) {
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
			s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		int _depth;
		RenderTextureFormat _format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		/// <summary>
		/// The depth and format are stored but change nothing here, whereas Unity uses them to
		/// choose the depth buffer and the colour format of the texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			_depth = depth; _format = format; name = "";
			Allocate(width, height);
		}
	}
}
