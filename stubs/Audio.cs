// Engine stand-in (not the engine): audio sources, clips and the mixer. No sound is made; what
// would play is kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; 0 unless the clip's asset gives one.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private float startTime;
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;

        /// <summary>True from the start of playback until the clip's length has passed.</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && Time.time >= startTime && Time.time < startTime + clip.length; }
        }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>Seconds of the last transition to this snapshot (no mixing is done).</summary>
        public float transitionTime { get; private set; }

        public void TransitionTo(float timeToReach) { transitionTime = timeToReach; }
    }
}
