// Stand-in for the Unity engine: the particle system as data (play state, main module). Nothing is simulated or drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) => this.color = color;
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

        public MainModule main => new MainModule(this);
        /// <summary>From Play until Stop: the systems here all loop.</summary>
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;

        /// <summary>A copy keeps the main module's settings and starts stopped.</summary>
        internal override void OnCloned(Component original) => isPlaying = false;
    }
}
