// Part of the ZeroFormatter stand-in: a collection is its element count (-1 for null) followed by
// each element as its own formatter writes it. Reading builds the whole collection at once.
using System.Collections.Generic;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    internal class CollectionFormatter<TTypeResolver, TElement, TCollection> : Formatter<TTypeResolver, TCollection>
        where TTypeResolver : ITypeResolver, new()
        where TCollection : ICollection<TElement>, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// Variable-size elements get no byte size or offset table here, unlike ZeroFormatter,
        /// whose lists of such elements carry both.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, TCollection value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            var start = offset;
            offset += BinaryUtil.WriteInt32(ref bytes, offset, value.Count);
            var element = Formatter<TTypeResolver, TElement>.Default;
            foreach (var item in value)
            {
                offset += element.Serialize(ref bytes, offset, item);
            }
            return offset - start;
        }

        public override TCollection Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            var count = BinaryUtil.ReadInt32(ref bytes, offset);
            byteSize = 4;
            if (count == -1)
            {
                return default(TCollection);
            }
            var result = new TCollection();
            var element = Formatter<TTypeResolver, TElement>.Default;
            for (var i = 0; i < count; i++)
            {
                int size;
                result.Add(element.Deserialize(ref bytes, offset + byteSize, tracker, out size));
                byteSize += size;
            }
            return result;
        }
    }
}
