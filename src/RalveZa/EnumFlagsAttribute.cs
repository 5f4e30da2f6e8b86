using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Shows an enum field in the inspector as a set of flags. It changes nothing at run time.
    /// </summary>
    public class EnumFlagsAttribute : PropertyAttribute
    {
    }
}
