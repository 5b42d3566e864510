// Stand-in for the Unity engine (UnityEngine): AnimationClip, a named length of animation.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }
}
