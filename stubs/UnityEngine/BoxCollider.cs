// Stand-in for the Unity engine (UnityEngine): BoxCollider, which keeps its box; there is no physics.
namespace UnityEngine
{
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
