// Stand-in of the Unity engine (not rebuilt): audio. The sources hold what is set on them and play nothing:
// a clip here has no samples, so a sound that does not loop is over as soon as it starts.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool isPlaying { get { return playing && loop && clip != null; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get { return 0f; } }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
