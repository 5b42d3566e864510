// Stand-in for the Unity engine (UnityEngine): Material, a reference the widgets hold; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
