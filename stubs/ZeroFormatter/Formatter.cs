// Stand-in for ZeroFormatter's Formatter<TTypeResolver, T>: the formatter of one type, registered
// by ZeroFormatterInitializer or built in (Int32, Int64, Double, Boolean, String).
using System;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    public abstract class Formatter<TTypeResolver, T> where TTypeResolver : ITypeResolver, new()
    {
        static Formatter<TTypeResolver, T> registered;

        public static Formatter<TTypeResolver, T> Default
        {
            get
            {
                if (registered == null)
                {
                    registered = (Formatter<TTypeResolver, T>)BuiltIn();
                }
                return registered;
            }
        }

        public static void Register(Formatter<TTypeResolver, T> formatter)
        {
            registered = formatter;
        }

        static object BuiltIn()
        {
            var type = typeof(T);
            if (type == typeof(int))
            {
                return new FixedFormatter<TTypeResolver, int>(4, BinaryUtil.WriteInt32, BinaryUtil.ReadInt32);
            }
            if (type == typeof(long))
            {
                return new FixedFormatter<TTypeResolver, long>(8, BinaryUtil.WriteInt64, BinaryUtil.ReadInt64);
            }
            if (type == typeof(double))
            {
                return new FixedFormatter<TTypeResolver, double>(8, BinaryUtil.WriteDouble, BinaryUtil.ReadDouble);
            }
            if (type == typeof(bool))
            {
                return new FixedFormatter<TTypeResolver, bool>(1, BinaryUtil.WriteBoolean, BinaryUtil.ReadBoolean);
            }
            if (type == typeof(string))
            {
                return new StringFormatter<TTypeResolver>();
            }
            throw new InvalidOperationException("ZeroFormatter: no formatter registered for " + type);
        }

        /// <summary>The encoded size of every value, or null when it varies.</summary>
        public abstract int? GetLength();

        /// <summary>Writes value at offset, growing bytes as needed; returns the bytes written.</summary>
        public abstract int Serialize(ref byte[] bytes, int offset, T value);

        public abstract T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);
    }
}
