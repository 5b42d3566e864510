// Stand-in for the Unity engine (UnityEngine): SpriteRenderer, a Renderer of a sprite.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer { }
}
