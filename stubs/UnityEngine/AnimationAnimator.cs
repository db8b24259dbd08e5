// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour: keeps the parameters and the state last played per layer.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float length;
        public float normalizedTime;

        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    // A state plays on the game clock (Time.time) for its length, which is 0 (at once finished) unless the host
    // gives one with SetStateLength; normalizedTime runs from the start offset to 1 and beyond.
    public class Animator : Behaviour
    {
        public float speed = 1f;

        struct PlayedState { public int m_iHash; public float m_fStartTime; public float m_fStartNormalized; }

        // Runtime state lives outside the component's fields, so a clone made by Instantiate starts fresh, as in Unity.
        sealed class State
        {
            public readonly Dictionary<int, object> m_dParameters = new Dictionary<int, object>();
            public readonly Dictionary<int, PlayedState> m_dLayerStates = new Dictionary<int, PlayedState>();
            public readonly Dictionary<int, float> m_dLayerWeights = new Dictionary<int, float>();
        }
        static readonly ConditionalWeakTable<Animator, State> s_oStates = new ConditionalWeakTable<Animator, State>();
        Dictionary<int, object> m_dParameters => s_oStates.GetOrCreateValue(this).m_dParameters;
        Dictionary<int, PlayedState> m_dLayerStates => s_oStates.GetOrCreateValue(this).m_dLayerStates;
        Dictionary<int, float> m_dLayerWeights => s_oStates.GetOrCreateValue(this).m_dLayerWeights;

        // Set-up: state lengths and layer names, shared with clones like a controller asset.
        readonly Dictionary<int, float> m_dStateLengths = new Dictionary<int, float>();
        readonly List<string> m_asLayers = new List<string> { "Base Layer" };

        // Unity's hash is a CRC32 of the name; any stable hash serves here.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
            return (int)h;
        }

        public void SetStateLength(string stateName, float length) => m_dStateLengths[StringToHash(stateName)] = length;

        public void SetFloat(string name, float value) => m_dParameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_dParameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_dParameters.TryGetValue(id, out object o) && o is float f ? f : 0f;
        public bool GetBool(string name)   // also reads a trigger, as in Unity
            => m_dParameters.TryGetValue(StringToHash(name), out object o) && o is bool b && b;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_dParameters[id] = true;
        public void ResetTrigger(int id) => m_dParameters[id] = false;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_dLayerStates[Math.Max(layer, 0)] = new PlayedState
            {
                m_iHash = stateNameHash,
                m_fStartTime = Time.time,
                m_fStartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime,
            };
        }

        // Evaluates the state played; poses are not modelled here.
        public void Update(float deltaTime) { }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateHashName, layer, normalizedTimeOffset);

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
            => CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset);

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            float fLength = stateLength(stateHashName);
            Play(stateHashName, layer, fLength > 0f ? fixedTimeOffset / fLength : 0f);
        }

        float stateLength(int hash) => m_dStateLengths.TryGetValue(hash, out float f) ? f : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            m_dLayerStates.TryGetValue(layerIndex, out PlayedState s);
            float fLength = stateLength(s.m_iHash);
            float fNormalized = fLength > 0f ? s.m_fStartNormalized + (Time.time - s.m_fStartTime) * speed / fLength : Math.Max(1f, s.m_fStartNormalized);
            return new AnimatorStateInfo { shortNameHash = s.m_iHash, length = fLength, normalizedTime = fNormalized };
        }

        // Layers are known by name; a name not seen before gets the next index.
        public int GetLayerIndex(string layerName)
        {
            int i = m_asLayers.IndexOf(layerName);
            if (i < 0) { m_asLayers.Add(layerName); i = m_asLayers.Count - 1; }
            return i;
        }

        public void SetLayerWeight(int layerIndex, float weight) => m_dLayerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => m_dLayerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
