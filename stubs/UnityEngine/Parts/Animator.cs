// Stand-in for the Unity engine (UnityEngine): Animator, which keeps its parameters and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        [SerializeField] float m_Speed = 1f;

        public float speed { get => m_Speed; set => m_Speed = value; }

        // The state last started with Play ("" until then).
        public string currentState { get; private set; } = "";

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        // As in Unity, GetBool also reads a trigger that is set and not yet consumed.
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool b) ? b : m_Triggers.Contains(name);
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out int i) ? i : 0;
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float f) ? f : 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }
        public void Rebind() { m_Bools.Clear(); m_Triggers.Clear(); m_Ints.Clear(); m_Floats.Clear(); currentState = ""; }
    }
}
