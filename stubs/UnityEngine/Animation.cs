// Stand-in for the Unity engine (UnityEngine): Animation, which records the clips it plays and runs their time with the frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    [System.Serializable]
    public class AnimationState
    {
        public string name;
        public float length;
        public float time;

        /// <summary>A clip of no length is at its end at once.</summary>
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } }
    }

    /// <summary>
    /// Clips are added by the host (AddClip); asked for a clip it lacks it makes a blank one, as no
    /// prefab was drawn. Play rewinds the clip and records its name in played; Update runs the clip's
    /// time once to its end, where it stops and its time is 0 again.
    /// </summary>
    public class Animation : MonoBehaviour, IEnumerable
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        internal readonly List<string> played = new List<string>();
        [System.NonSerialized] AnimationState m_playing;

        public bool isPlaying { get { return m_playing != null; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            this[newName].length = clip.length;
            if (this.clip == null) this.clip = clip;
            if (clip.name == string.Empty) clip.name = newName;
        }

        public AnimationClip GetClip(string name)
        {
            return new AnimationClip { name = name, length = this[name].length };
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            m_playing = this[animation];
            m_playing.time = 0f;
            played.Add(animation);
            return true;
        }

        public void Stop()
        {
            if (m_playing != null) m_playing.time = 0f;
            m_playing = null;
        }

        public IEnumerator GetEnumerator() { return m_states.Values.GetEnumerator(); }

        void Update()
        {
            if (m_playing == null) return;
            m_playing.time += Time.deltaTime;
            if (m_playing.time >= m_playing.length) Stop();
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Evaluates straight between its keys (no tangents), holding the end values outside them.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public int length { get { return keys.Length; } }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
