// Stand-in for the Unity engine (UnityEngine): Animator, which stores its parameters and enters the states it is told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_length;

        public int shortNameHash { get { return Animator.StringToHash(m_name ?? ""); } }
        public float length { get { return m_length; } }

        public bool IsName(string name) { return name == m_name; }
    }

    /// <summary>A script on the states of a controller; the host attaches it with Animator.behaviours, as the controller asset would.</summary>
    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// No controller asset exists: Play enters the named state on the animator's next update and
    /// tells the attached behaviours; a state's length is what the host set in stateLengths (0 otherwise).
    /// </summary>
    public class Animator : MonoBehaviour
    {
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        AnimatorStateInfo m_state;
        string m_next;

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name) h = h * 31 + c;
            return h;
        }

        public void Play(string stateName) { m_next = stateName; }

        void Update()
        {
            if (m_next == null) return;
            float length;
            stateLengths.TryGetValue(m_next, out length);
            m_state = new AnimatorStateInfo { m_name = m_next, m_length = length };
            m_next = null;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, m_state, 0);
        }

        public void SetInteger(string name, int value) { m_integers[name] = value; }

        public int GetInteger(string name) { int v; m_integers.TryGetValue(name, out v); return v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_state; }

        internal readonly List<int> triggers = new List<int>();
        internal readonly Dictionary<int, int> hashIntegers = new Dictionary<int, int>();
        internal int playedHash;

        public void SetTrigger(int id) { triggers.Add(id); }

        public void SetInteger(int id, int value) { hashIntegers[id] = value; }

        /// <summary>No controller asset gives the state's name, so the hash is only kept.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { playedHash = stateNameHash; }
    }
}
