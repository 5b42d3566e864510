// Stand-in for the Unity engine (UnityEngine): Texture2D, a texture that keeps the image bytes it was given; no codec, nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        internal byte[] m_image;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Keeps the encoded bytes; false for none.</summary>
        public bool LoadImage(byte[] data)
        {
            m_image = data;
            return data != null && data.Length > 0;
        }
    }
}
