using System;

namespace RalveZa
{
    /// <summary>
    /// An entry of the audio table: the sound played for key, and its volume. keyHash is the
    /// integer key the entry is also found by (see AudioKeyHashes). An entry with no soundPath
    /// plays nothing.
    /// </summary>
    [Serializable]
    public class AudioInfoVO
    {
        public string key;
        public int keyHash;
        public string soundPath;
        public float volume = 1f;

        public AudioInfoVO()
        {
        }

        public AudioInfoVO(string key, string soundPath, float volume)
        {
            this.key = key;
            this.soundPath = soundPath;
            this.volume = volume;
        }
    }
}
