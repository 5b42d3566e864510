// Stand-in for the Unity engine (UnityEngine): Sprite, a reference the 2D widgets hold; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
