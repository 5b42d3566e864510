// Stand-in for the Unity engine (UnityEngine): Texture2D, which keeps its pixels and stores them as binary PPM.
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    /// <summary>
    /// Keeps width, height and pixels. The engine's codecs are not rebuilt: EncodeToPNG and EncodeToJPG
    /// both give binary PPM ("P6", width, height, 255, then the RGB rows from the top), the one format
    /// LoadImage reads back; alpha is not kept. Nothing is drawn, so pixels read from the screen or a
    /// render texture are blank.
    /// </summary>
    public class Texture2D : Texture
    {
        Color[] m_pixels;

        Texture2D() : this(0, 0, TextureFormat.RGB24, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { resize(width, height); }

        void resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        /// <summary>Coordinates outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels.Length == 0) return Color.clear;
            return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.clear);
        }

        public void Apply() { }

        public byte[] EncodeToPNG() { return encode(); }

        public byte[] EncodeToJPG() { return encode(); }

        byte[] encode()
        {
            byte[] head = Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
            byte[] data = new byte[head.Length + m_pixels.Length * 3];
            head.CopyTo(data, 0);
            int k = head.Length;
            for (int y = height - 1; y >= 0; y--)
                for (int x = 0; x < width; x++)
                {
                    Color c = m_pixels[y * width + x];
                    data[k++] = toByte(c.r);
                    data[k++] = toByte(c.g);
                    data[k++] = toByte(c.b);
                }
            return data;
        }

        static byte toByte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f); }

        /// <summary>Takes the size and pixels of a PPM image; other data leaves the texture as it was and gives false.</summary>
        public bool LoadImage(byte[] data)
        {
            int pos = 0;
            string[] head = new string[4];
            for (int i = 0; i < head.Length; i++)
            {
                while (pos < data.Length && char.IsWhiteSpace((char)data[pos])) pos++;
                int start = pos;
                while (pos < data.Length && !char.IsWhiteSpace((char)data[pos])) pos++;
                head[i] = Encoding.ASCII.GetString(data, start, pos - start);
            }
            pos++;
            int w, h;
            if (head[0] != "P6" || !int.TryParse(head[1], out w) || !int.TryParse(head[2], out h) || w < 0 || h < 0
                || head[3] != "255" || data.Length - pos < w * h * 3) return false;
            resize(w, h);
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++, pos += 3)
                    m_pixels[y * w + x] = new Color(data[pos] / 255f, data[pos + 1] / 255f, data[pos + 2] / 255f, 1f);
            return true;
        }
    }
}
