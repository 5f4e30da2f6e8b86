using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Marks a Transform field that takes a child of the object, so the inspector offers the children
    /// whose names match pattern (with * for any text). It changes nothing at run time.
    /// </summary>
    public class ChildTransformPropertyAttribute : PropertyAttribute
    {
        public readonly string pattern;

        public ChildTransformPropertyAttribute(string pattern)
        {
            this.pattern = pattern;
        }
    }
}
