// Stand-in for the Unity engine (UnityEngine): Animator, which keeps the parameters it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters are not copied with the object: a copy starts from the defaults, as in Unity.
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        [SerializeField] float m_Speed = 1f;

        public float speed { get => m_Speed; set => m_Speed = value; }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        // As in Unity, GetBool also reads a trigger that is set and not yet consumed.
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool b) ? b : m_Triggers.Contains(name);
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out int i) ? i : 0;
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float f) ? f : 0f;
    }
}
