// Stand-in for the Unity engine (UnityEngine): Animation, the clip player; it runs a clip's time over the frame loop, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;

        public float length { get { return clip.length; } }

        public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
    }

    /// <summary>
    /// The clips come with the prefab; a host adds them with AddClip, as the prefab would. Play runs
    /// a clip once: its time goes from 0 to its length, then it stops and its time is 0 again.
    /// </summary>
    public class Animation : MonoBehaviour, IEnumerable
    {
        public AnimationClip clip;
        List<AnimationState> m_states = new List<AnimationState>();
        [NonSerialized] AnimationState m_playing;

        public bool isPlaying { get { return m_playing != null; } }

        public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.Add(new AnimationState { name = newName, clip = clip });
            if (this.clip == null) this.clip = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public bool Play()
        {
            AnimationState state = m_states.Find(s => s.clip == clip);
            return state != null && Play(state.name);
        }

        public bool Play(string animation)
        {
            Stop();
            m_playing = this[animation];
            return m_playing != null;
        }

        public void Stop()
        {
            if (m_playing != null) m_playing.time = 0f;
            m_playing = null;
        }

        public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }

        void Update()
        {
            if (m_playing == null) return;
            m_playing.time += Time.deltaTime;
            if (m_playing.time >= m_playing.length) Stop();
        }
    }
}
