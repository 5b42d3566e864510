// Stand-in for the Unity engine (UnityEngine): Texture, the base of the textures; only its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }
}
