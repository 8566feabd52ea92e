// Stands in for the Unity engine's Animator and friends (AnimatorStateInfo, RuntimeAnimatorController, StateMachineBehaviour): the Animator keeps its parameters; no state machine runs, so states change only through EnterState.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0 }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal float m_NormalizedTime;
        internal int m_Tag;

        public float normalizedTime { get { return m_NormalizedTime; } }
        public int tagHash { get { return m_Tag; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return m_Name != 0 && (h == m_Name || h == m_FullPath);
        }

        public bool IsTag(string tag) { return m_Tag != 0 && Animator.StringToHash(tag) == m_Tag; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private AnimatorStateInfo[] current = new AnimatorStateInfo[1];

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public float playbackTime { get; set; }

        // Unity's parameter id: a stable hash of the name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        private int Id(string name)
        {
            int id = StringToHash(name);
            names[id] = name;
            return id;
        }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[Id(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public void SetTrigger(string name) { triggers.Add(Id(name)); }
        public void SetTrigger(int id) { triggers.Add(id); }

        // A trigger stays set: no state machine consumes it.
        public bool IsTriggerSet(string name) { return triggers.Contains(StringToHash(name)); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return layerIndex < current.Length ? current[layerIndex] : default(AnimatorStateInfo); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public bool IsInTransition(int layerIndex) { return false; }

        // Enters the named state on the layer at once, with the tag that the controller asset sets (the host names both).
        public void EnterState(string stateName, string tag, int layer = 0, float normalizedTime = 0f)
        {
            if (layer < 0) layer = 0;
            if (layer >= current.Length) Array.Resize(ref current, layer + 1);
            current[layer] = new AnimatorStateInfo
            {
                m_Name = StringToHash(stateName), m_FullPath = StringToHash(stateName), m_NormalizedTime = normalizedTime,
                m_Tag = tag == null ? 0 : StringToHash(tag)
            };
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
