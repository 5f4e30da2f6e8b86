// Part of the ZeroFormatter stand-in: a dictionary entry is its key followed by its value.
using System.Collections.Generic;

namespace ZeroFormatter.Formatters
{
    internal class KeyValuePairFormatter<TTypeResolver, TKey, TValue> : Formatter<TTypeResolver, KeyValuePair<TKey, TValue>> where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, KeyValuePair<TKey, TValue> value)
        {
            var size = Formatter<TTypeResolver, TKey>.Default.Serialize(ref bytes, offset, value.Key);
            return size + Formatter<TTypeResolver, TValue>.Default.Serialize(ref bytes, offset + size, value.Value);
        }

        public override KeyValuePair<TKey, TValue> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int keySize, valueSize;
            var key = Formatter<TTypeResolver, TKey>.Default.Deserialize(ref bytes, offset, tracker, out keySize);
            var value = Formatter<TTypeResolver, TValue>.Default.Deserialize(ref bytes, offset + keySize, tracker, out valueSize);
            byteSize = keySize + valueSize;
            return new KeyValuePair<TKey, TValue>(key, value);
        }
    }
}
