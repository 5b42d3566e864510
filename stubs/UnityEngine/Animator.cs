// Stand-in for the Unity engine (UnityEngine): Animator, which stores its parameters and enters the states it is told to play.
using System.Collections.Generic;
using System.Reflection;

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
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// No controller asset exists: Play enters the named state on the animator's next update and
    /// tells the attached behaviours; a state's length is what the host set in stateLengths (0 otherwise).
    /// </summary>
    public class Animator : MonoBehaviour
    {
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
        internal readonly List<int> triggers = new List<int>();
        AnimatorStateInfo m_state;
        string m_next;

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name ?? "") h = h * 31 + c;
            return h;
        }

        public void Play(string stateName) { m_next = stateName; }

        void Update()
        {
            if (m_next == null)
            {
                if (m_state.m_name != null) foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, m_state, 0);
                return;
            }
            if (m_state.m_name != null) foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, m_state, 0);
            float length;
            stateLengths.TryGetValue(m_next, out length);
            m_state = new AnimatorStateInfo { m_name = m_next, m_length = length };
            m_next = null;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, m_state, 0);
        }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }

        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_state; }

        internal int playedHash;

        /// <summary>No controller asset gives the state's name, so the hash is only kept.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { playedHash = stateNameHash; }
    
        public void SetInteger(int id, int value) { m_integers[id] = value; }

        public int GetInteger(int id) { int v; m_integers.TryGetValue(id, out v); return v; }

        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();

        public void SetBool(int id, bool value) { m_bools[id] = value; }

        public bool GetBool(int id) { bool v; m_bools.TryGetValue(id, out v); return v; }

        /// <summary>No controller takes the trigger to a state; it is kept in triggers for the host to read.</summary>
        public void SetTrigger(int id) { triggers.Add(id); }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in behaviours) if (b is T t) return t;
            return gameObject.m_placeholder && !gameObject.m_asset ? (T)addBlank(typeof(T)) : null;
        }

        /// <summary>Each animator gets its own copies of the controller's behaviours, enabled as they are made.</summary>
        internal void copyBehaviours(Animator from)
        {
            foreach (StateMachineBehaviour b in from.behaviours)
            {
                StateMachineBehaviour copy = Instantiate(b);
                behaviours.Add(copy);
                MethodInfo onEnable = Messages.find(copy.GetType(), "OnEnable", null);
                if (onEnable != null) Messages.call(copy, onEnable, null);
            }
        }

        public void SetFloat(int id, float value) { m_floats[id] = value; }

        /// <summary>
        /// An animator of a placeholder (a prefab nobody drew, so no controller either) asked for a
        /// behaviour it lacks gets a blank one, enabled, as a placeholder gets a blank component.
        /// </summary>
        StateMachineBehaviour addBlank(System.Type type)
        {
            var blank = (StateMachineBehaviour)Cloner.createLike(type);
            behaviours.Add(blank);
            MethodInfo onEnable = Messages.find(type, "OnEnable", null);
            if (onEnable != null) Messages.call(blank, onEnable, null);
            return blank;
        }
    }
}
