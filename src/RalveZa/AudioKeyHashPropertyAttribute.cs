using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks an int field that holds the hash of an audio key (see AudioKeyHashes), so the
    /// inspector offers the keys of the audio table. It changes nothing at run time.
    /// </summary>
    public class AudioKeyHashPropertyAttribute : PropertyAttribute
    {
    }
}
