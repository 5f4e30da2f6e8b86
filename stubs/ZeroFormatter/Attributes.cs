// Stand-ins for ZeroFormatter's attributes: [ZeroFormattable] marks a serializable class, [Index]
// gives a member its field index, [IgnoreFormat] leaves a member out.
using System;

namespace ZeroFormatter
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class ZeroFormattableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IndexAttribute : Attribute
    {
        public int Index { get; private set; }

        public IndexAttribute(int index)
        {
            Index = index;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreFormatAttribute : Attribute
    {
    }
}
