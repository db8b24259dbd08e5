// Stand-in for Unity's Shader, Material, Texture, Texture2D, RenderTexture and Sprite: keep their values; Texture2D keeps its pixels.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_dShaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // An unknown name makes and caches a new shader, so Find never returns null here,
            // unlike Unity, which returns null when no shader has that name.
            if (!s_dShaders.TryGetValue(name, out Shader s)) s_dShaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    // Keeps the properties set on it by name; colors read back white and textures null until set.
    public class Material : Object
    {
        public Shader shader;
        internal Object m_oOwner;   // the renderer this copy was made for
        readonly Dictionary<string, object> m_dProperties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_dProperties) m_dProperties[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => m_dProperties[name] = value;
        public Color GetColor(string name) => m_dProperties.TryGetValue(name, out object o) && o is Color c ? c : new Color(1f, 1f, 1f, 1f);
        public void SetFloat(string name, float value) => m_dProperties[name] = value;
        public float GetFloat(string name) => m_dProperties.TryGetValue(name, out object o) && o is float f ? f : 0f;
        public void SetTexture(string name, Texture value) => m_dProperties[name] = value;
        public Texture GetTexture(string name) => m_dProperties.TryGetValue(name, out object o) ? o as Texture : null;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_aoPixels;
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_aoPixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return m_aoPixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_aoPixels[y * width + x] = color;
        }

        public Color[] GetPixels() => (Color[])m_aoPixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_aoPixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_aoPixels, colors.Length);
        }

        /// <summary>
        /// Does nothing here because the pixels live only in this array, unlike Unity, which copies
        /// the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // Nothing is drawn into render textures, so the pixels read are clear.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, default(Color));
        }

        // Not a real PNG: a plain dump of the size and RGBA32 pixels that LoadImage reads back.
        const int MAGIC = 0x314C5850;

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            using var w = new BinaryWriter(ms);
            w.Write(MAGIC);
            w.Write(width);
            w.Write(height);
            foreach (Color c in m_aoPixels)
            {
                Color32 c32 = c;
                w.Write(c32.r); w.Write(c32.g); w.Write(c32.b); w.Write(c32.a);
            }
            w.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// Real PNG or JPG bytes fail the magic check and give false here, unlike Unity, which
        /// decodes those formats.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 12) return false;
            using var r = new BinaryReader(new MemoryStream(data));
            if (r.ReadInt32() != MAGIC) return false;
            int w = r.ReadInt32(), h = r.ReadInt32();
            if (data.Length < 12 + w * h * 4) return false;
            width = w;
            height = h;
            m_aoPixels = new Color[w * h];
            for (int i = 0; i < m_aoPixels.Length; i++)
                m_aoPixels[i] = new Color32(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored here, unlike Unity, which keeps it as the bit count of the
        /// depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot and pixelsPerUnit arguments are dropped here, unlike Unity, which keeps
            // them on the sprite.
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }
}
