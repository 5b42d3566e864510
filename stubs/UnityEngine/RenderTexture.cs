// Stand-in for the Unity engine (UnityEngine): RenderTexture, a camera's target; nothing is drawn into it.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture
    {
        /// <summary>The target that Texture2D.ReadPixels reads; null reads the screen.</summary>
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public void DiscardContents(bool discardColor, bool discardDepth) { }
    }
}
