// Stand-in for the Unity engine (UnityEngine): Sprite, a piece of art (never drawn).
namespace UnityEngine
{
    public class Sprite : Object { }
}
