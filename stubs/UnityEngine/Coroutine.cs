// Stand-in for the Unity engine (UnityEngine): coroutines and what they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running routine of a MonoBehaviour: nested enumerators run inside it, its waits are checked each frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_resumeAt;
        bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        /// <summary>Goes on if what it waits for is over; the end-of-frame pass only resumes WaitForEndOfFrame.</summary>
        internal void resume(bool endOfFrame)
        {
            if (m_done) return;
            if ((m_wait is WaitForEndOfFrame) != endOfFrame) return;
            if (m_wait is WaitForSeconds && Time.time < m_resumeAt - 1e-6f) return;
            if (m_wait is Coroutine inner && !inner.m_done) return;
            step();
        }

        internal void step()
        {
            m_wait = null;
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    stop();
                    return;
                }
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = y;
                if (y is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
                return;
            }
            stop();
        }
    }
}
