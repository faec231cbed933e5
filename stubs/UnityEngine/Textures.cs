// Stands in for Texture, Texture2D (RGBA pixels; PNG/JPG decoding with StbImageSharp, EncodeToJPG with StbImageWriteSharp) and Sprite.
using System.IO;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>RGBA, 4 bytes a pixel, rows top to bottom.</summary>
        internal byte[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// textureFormat and mipChain are ignored, so pixels are kept as RGBA at 4 bytes each with
        /// no mip levels, whereas Unity stores an RGB24 texture at 3 bytes a pixel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_pixels = new byte[width * height * 4];
        }

        /// <summary>A texture from PNG/JPG bytes; null when they are no image.</summary>
        internal static Texture2D Decode(byte[] bytes, string name)
        {
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return null;
            }
            var tex = new Texture2D(image.Width, image.Height);
            tex.m_pixels = image.Data;
            tex.m_name = name;
            return tex;
        }

        internal static Texture2D FromFile(string path) => File.Exists(path) ? Decode(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path)) : null;

        /// <summary>Copies from the screen, which (nothing renders) is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = System.Math.Min((int)source.width, width - destX);
            int h = System.Math.Min((int)source.height, height - destY);
            for (int y = System.Math.Max(0, destY); y < destY + h; y++)
            {
                for (int x = System.Math.Max(0, destX); x < destX + w; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    m_pixels[i] = m_pixels[i + 1] = m_pixels[i + 2] = 0;
                    m_pixels[i + 3] = 255;
                }
            }
        }

        /// <summary>
        /// This is empty here because pixels live only in m_pixels, whereas Unity uploads pending
        /// pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(m_pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;
        Vector2 m_pivot;
        float m_pixelsPerUnit;

        Sprite()
        {
        }

        /// <summary>pivot is normalized (0..1 of rect).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            // extrude and meshType are ignored, as no sprite mesh is built here.
            var s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_pixelsPerUnit = pixelsPerUnit;
            return s;
        }

        public Texture2D texture => m_texture;
        public Rect rect => m_rect;
        public Rect textureRect => m_rect;

        /// <summary>In pixels from the rect's bottom-left.</summary>
        public Vector2 pivot => m_pivot;
        public float pixelsPerUnit => m_pixelsPerUnit;
        /// <summary>
        /// This is always false here, whereas Unity reports true for a sprite packed into an atlas.
        /// </summary>
        public bool packed => false;

        /// <summary>In local units, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f);
                var center = new Vector3((m_rect.width * 0.5f - m_pivot.x) / m_pixelsPerUnit, (m_rect.height * 0.5f - m_pivot.y) / m_pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
