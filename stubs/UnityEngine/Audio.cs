// Stand-in for the Unity engine: audio as data (clips with a length, sources that know whether they are playing). No sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>Playing lasts the clip's length divided by |pitch| (for ever when looping), counted in Time.time.</summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip audioClip;
        float vol = 1f, pitchValue = 1f, position, stamp;
        bool playing;
        List<float> oneShotEnds = new List<float>();

        public bool loop { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public float pitch { get => pitchValue; set { Advance(); pitchValue = Mathf.Clamp(value, -3f, 3f); } }
        public AudioClip clip
        {
            get => audioClip;
            set { if (value == audioClip) return; playing = false; position = 0; audioClip = value; }
        }
        public bool isPlaying
        {
            get
            {
                Advance();
                oneShotEnds.RemoveAll(end => end <= Time.time);
                return playing || oneShotEnds.Count > 0;
            }
        }

        void Advance()
        {
            if (!playing) return;
            position += (Time.time - stamp) * Mathf.Abs(pitchValue);
            stamp = Time.time;
            float length = audioClip != null ? audioClip.length : 0f;
            if (loop && length > 0) position %= length;
            else if (position >= length) { playing = false; position = 0; }
        }

        /// <summary>Plays the clip from the current position (from the start when it was already playing).</summary>
        public void Play()
        {
            Advance();
            if (audioClip == null) return;
            if (playing) position = 0;
            playing = true;
            stamp = Time.time;
        }
        public void Stop() { playing = false; position = 0; oneShotEnds.Clear(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            oneShotEnds.Add(pitchValue == 0 ? float.PositiveInfinity : Time.time + clip.length / Mathf.Abs(pitchValue));
        }

        /// <summary>A copy starts silent.</summary>
        internal override void OnCloned(Component original) { oneShotEnds = new List<float>(); playing = false; position = 0; }
    }
}
