using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks a string field that holds an audio key, so the inspector offers the keys of the
    /// audio table. It changes nothing at run time.
    /// </summary>
    public class AudioKeyPropertyAttribute : PropertyAttribute
    {
    }
}
