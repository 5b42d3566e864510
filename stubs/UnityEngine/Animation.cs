// Stand-in for the Unity engine (UnityEngine): Animation, which records the clips it is told to play; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        internal readonly List<string> played = new List<string>();
        internal readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public bool Play() { played.Add(""); return true; }

        public void Stop() { }

        public AnimationClip GetClip(string name) { AnimationClip c; clips.TryGetValue(name, out c); return c; }
    }
}
