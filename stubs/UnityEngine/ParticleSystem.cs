// Stand-in of the Unity engine (not rebuilt): ParticleSystem. It holds its settings and whether it was
// told to play; it emits nothing, so no particle is ever alive.
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop only set isPlaying on this system and, by default, its child systems. Clear
    /// does nothing and IsAlive always returns false, whereas Unity's reports emitting or live
    /// particles.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool loop { get; set; }
        public int maxParticles { get; set; } = 1000;
        public Color startColor { get; set; } = Color.white;
        public ParticleSystemScalingMode scalingMode { get; set; } = ParticleSystemScalingMode.Hierarchy;
        public ForceOverLifetimeModule forceOverLifetime { get; } = new ForceOverLifetimeModule();

        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (ParticleSystem p in Children()) p.isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in Children()) p.isPlaying = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public bool IsAlive() { return false; }
        public bool IsAlive(bool withChildren) { return false; }

        ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }

        public sealed class ForceOverLifetimeModule
        {
            public bool enabled { get; set; }
            public ParticleSystemSimulationSpace space { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
        }
    }
}
