// Stand-in for the Unity engine (not Unity's code): textures as pixel data (Texture2D), RenderTexture, Sprite.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// pixels are stored bottom row first, 8 bits a channel
	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		int m_Width, m_Height;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			name = "";
			this.format = format;
			mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }
		public override int width { get => m_Width; set => throw new NotSupportedException("Texture2D width is fixed; use Resize"); }
		public override int height { get => m_Height; set => throw new NotSupportedException("Texture2D height is fixed; use Resize"); }

		public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
		public void SetPixels32(Color32[] colors) => SetPixels32(0, 0, m_Width, m_Height, colors);
		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, m_Pixels, (y + j) * m_Width + x, blockWidth);
		}

		/// <summary>
		/// This does nothing here, while Unity uploads the changed pixels to the GPU; here the
		/// pixels set are already what GetPixels32 returns.
		/// </summary>
		public void Apply() { }

		// nothing is rendered here, so the pixels read are blank
		public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			int w = Math.Min((int)source.width, m_Width - destX), h = Math.Min((int)source.height, m_Height - destY);
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++)
					m_Pixels[(destY + j) * m_Width + destX + i] = default;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			name = "";
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		/// <summary>
		/// This makes a new texture on each call, and ReleaseTemporary does nothing. Unity keeps
		/// released temporaries in a pool and can hand one back to a later request of the same
		/// size.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = "" };
	}
}
