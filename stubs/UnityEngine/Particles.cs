// Stand-in for the Unity engine: the particle system as data (play state, main module). Nothing is simulated or drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>A view on the system: what is set here is set on the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        MinMaxGradient startColor = Color.white;
        float duration = 5f;
        bool loop = true;
        bool playing;
        float elapsed, stamp;

        public MainModule main => new MainModule(this);
        /// <summary>Seconds since Play; a system that does not loop stops playing after its duration.</summary>
        public float time
        {
            get
            {
                if (!playing) return elapsed;
                float t = elapsed + Time.time - stamp;
                if (loop || t < duration) return loop && duration > 0 ? t % duration : t;
                playing = false;
                return elapsed = 0;
            }
        }
        public bool isPlaying { get { float _ = time; return playing; } }

        public void Play(bool withChildren = true)
        {
            if (isPlaying) return;
            playing = true;
            stamp = Time.time;
        }
        public void Stop(bool withChildren = true) { playing = false; elapsed = 0; }

        /// <summary>A copy keeps the main module's settings and starts stopped.</summary>
        internal override void OnCloned(Component original) { playing = false; elapsed = 0; }
    }
}
