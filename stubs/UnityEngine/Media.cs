// Engine stand-in: audio, animation and legacy particles. They hold what is set and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true whenever a clip is set and then stays true, unlike Unity, where it
        /// turns false once the clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get; set; } = 1f;
    }

    /// <summary>Legacy animation: remembers the clip that plays; it stops after the clip's length.</summary>
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float endTime;

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool isPlaying { get { return playing != null && Time.time < endTime; } }

        public bool Play() { return Play(clip != null ? clip.name : ""); }

        public bool Play(string animation)
        {
            playing = animation;
            endTime = Time.time + this[animation].length;
            // Returns true even with no clip or an unknown name, where Unity returns false.
            return true;
        }

        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        /// <summary>
        /// Empty body: no state changes, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit { get; set; }
        public float minEmission { get; set; }
        public float maxEmission { get; set; }
        public float minEnergy { get; set; } = 1f;
        public int particleCount { get; private set; }
        public void ClearParticles() { particleCount = 0; }
    }

    public sealed class ParticleAnimator : Component
    {
        public Color[] colorAnimation { get; set; } = new Color[5];
    }
}
