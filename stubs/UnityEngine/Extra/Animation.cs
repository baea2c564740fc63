// Stand-in for Unity's Animator, legacy Animation and ParticleSystem: they keep what the code sets and read it back; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private string _state = "";

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var c in name ?? "")
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// The trigger stays true until cleared, unlike Unity, where a transition that uses a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(int id) => _parameters[id] = true;
        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public void SetFloat(string name, float value) => _parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetInteger(string name, int value) => _parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));

        public void Play(string stateName) => _state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);

        // No clip plays here.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

        private T Get<T>(int id) => _parameters.TryGetValue(id, out var v) && v is T t ? t : default;
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the length of the current state.
        /// </summary>
        public float length => 0f;
        public bool IsName(string name) => _name == name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public float length { get; set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] =>
            _states.TryGetValue(name, out var s) ? s : _states[name] = new AnimationState();

        public bool Play(string animation)
        {
            // Creates an empty state for an unknown name and returns true, unlike Unity, which
            // returns false when no such clip exists.
            _ = this[animation];
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        // Unity's default duration of a particle system, in seconds.
        public struct MainModule
        {
            public float duration => 5f;
        }

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule();

        public void Play(bool withChildren = true) => isPlaying = true;
    }
}
