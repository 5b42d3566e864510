// Stand-in for the Unity engine (UnityEngine): Texture, the base of the textures, with its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width, m_height;

        public int width { get { return m_width; } }

        public int height { get { return m_height; } }
    }
}
