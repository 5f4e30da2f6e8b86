// Part of the ZeroFormatter stand-in: an array is written as a collection of its elements.
using System.Collections.Generic;

namespace ZeroFormatter.Formatters
{
    internal class ArrayFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T[]> where TTypeResolver : ITypeResolver, new()
    {
        readonly CollectionFormatter<TTypeResolver, T, List<T>> list = new CollectionFormatter<TTypeResolver, T, List<T>>();

        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// Arrays of variable-size elements get no byte size or offset table here, unlike
        /// ZeroFormatter's arrays.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, T[] value)
        {
            return list.Serialize(ref bytes, offset, value == null ? null : new List<T>(value));
        }

        public override T[] Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            var items = list.Deserialize(ref bytes, offset, tracker, out byteSize);
            return items == null ? null : items.ToArray();
        }
    }
}
