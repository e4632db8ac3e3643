// Stand-in for UnityEngine.Texture2D: keeps its size and pixel data.
using System;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D.width can't be set; use Resize"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D.height can't be set; use Resize"); } }

        public Color GetPixel(int x, int y)
        {
            if (m_Pixels.Length == 0) return new Color();
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available");
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[Math.Max(0, width * height)];
            return true;
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }
}
