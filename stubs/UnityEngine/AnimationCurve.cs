// Stand-in for the Unity engine (UnityEngine): AnimationCurve, kept as a value (the minimal form the layout files store).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve { }
}
