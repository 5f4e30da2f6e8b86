// Part of the ZeroFormatter stand-in: the built-in String formatter (UTF-8 byte count, -1 for
// null, then the bytes).
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    internal class StringFormatter<TTypeResolver> : Formatter<TTypeResolver, string> where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, string value)
        {
            return BinaryUtil.WriteString(ref bytes, offset, value);
        }

        public override string Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return BinaryUtil.ReadString(ref bytes, offset, out byteSize);
        }
    }
}
