// Stand-in for ZeroFormatter's ZeroFormatterSerializer: whole values to bytes and back through the
// formatters registered with DefaultResolver.
using System;
using ZeroFormatter.Formatters;

namespace ZeroFormatter
{
    public static class ZeroFormatterSerializer
    {
        public static byte[] Serialize<T>(T obj)
        {
            var bytes = new byte[256];
            var size = Formatter<DefaultResolver, T>.Default.Serialize(ref bytes, 0, obj);
            Array.Resize(ref bytes, size);
            return bytes;
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            int byteSize;
            return Formatter<DefaultResolver, T>.Default.Deserialize(ref bytes, 0, new DirtyTracker(), out byteSize);
        }
    }
}
