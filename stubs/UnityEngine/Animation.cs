// Stand-in for the Unity engine: legacy Animation as data (clips with a length, states whose time runs with Time.time × speed). Nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; set by the host, as the imported clip would give it.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        float at, stamp, rate = 1f;
        bool on;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float speed { get => rate; set { Advance(); rate = value; } }
        public float time { get { Advance(); return at; } set { Advance(); at = value; } }
        /// <summary>Whether the state plays; a clip that plays once stops and rewinds when it reaches its end.</summary>
        public bool enabled
        {
            get { Advance(); return on; }
            set { Advance(); if (value && !on) stamp = Time.time; on = value; }
        }

        void Advance()
        {
            if (!on) return;
            at += (Time.time - stamp) * rate;
            stamp = Time.time;
            if ((wrapMode == WrapMode.Default || wrapMode == WrapMode.Once) && (at >= length && rate > 0 || at < 0 && rate < 0))
            {
                on = false;
                at = 0;
            }
        }
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        /// <summary>The default clip; it is also added as a state under its name.</summary>
        public AnimationClip clip
        {
            get => defaultClip;
            set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }
        public AnimationState this[string name] => states.Find(s => s.name == name);
        public bool isPlaying => states.Exists(s => s.enabled);

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public bool Play() => defaultClip != null && Play(defaultClip.name);
        /// <summary>Stops the other states and plays this one from its current time (it does not rewind).</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states) if (s != state) { s.enabled = false; s.time = 0; }
            state.enabled = true;
            return true;
        }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

        internal override void OnCloned(Component original) => states = states.ConvertAll(s => s.Copy());
    }
}
