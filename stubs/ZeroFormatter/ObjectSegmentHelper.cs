// Stand-in for ZeroFormatter's ObjectSegmentHelper, with the object layout that the generated
// formatters and segments of src/ZeroFormatter use:
//   int32 total size (-1 for null) | int32 last index | int32 offset of each field 0..last index,
//   from the object's start | the fields in index order.
// A field index past the stored last index is missing: a reference field reads as null, and a
// fixed-size field lives in the extra fixed bytes (a table of int32 positions, one for each
// missing index, then the values).
using System;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Segments
{
    public static class ObjectSegmentHelper
    {
        static int FieldOffset(ArraySegment<byte> bytes, int index)
        {
            var array = bytes.Array;
            return BinaryUtil.ReadInt32(ref array, bytes.Offset + 8 + 4 * index);
        }

        static int ExtraOffset(byte[] extraBytes, int index, int lastIndex)
        {
            return BinaryUtil.ReadInt32(ref extraBytes, 4 * (index - lastIndex - 1));
        }

        public static ArraySegment<byte> GetSegment(ArraySegment<byte> originalBytes, int index, int lastIndex, DirtyTracker tracker)
        {
            if (index > lastIndex)
            {
                return default(ArraySegment<byte>);
            }
            var start = FieldOffset(originalBytes, index);
            var end = index < lastIndex ? FieldOffset(originalBytes, index + 1) : originalBytes.Count;
            return new ArraySegment<byte>(originalBytes.Array, originalBytes.Offset + start, end - start);
        }

        public static byte[] CreateExtraFixedBytes(int binaryLastIndex, int schemaLastIndex, int[] elementSizes)
        {
            if (binaryLastIndex >= schemaLastIndex)
            {
                return null;
            }
            var position = 4 * (schemaLastIndex - binaryLastIndex);
            var table = new int[schemaLastIndex - binaryLastIndex];
            for (var i = binaryLastIndex + 1; i <= schemaLastIndex; i++)
            {
                table[i - binaryLastIndex - 1] = position;
                position += elementSizes[i];
            }
            var extra = new byte[position];
            for (var i = 0; i < table.Length; i++)
            {
                BinaryUtil.WriteInt32(ref extra, 4 * i, table[i]);
            }
            return extra;
        }

        public static T GetFixedProperty<TTypeResolver, T>(ArraySegment<byte> bytes, int index, int lastIndex, byte[] extraBytes, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            int size;
            if (index <= lastIndex)
            {
                var array = bytes.Array;
                return Formatter<TTypeResolver, T>.Default.Deserialize(ref array, bytes.Offset + FieldOffset(bytes, index), tracker, out size);
            }
            return Formatter<TTypeResolver, T>.Default.Deserialize(ref extraBytes, ExtraOffset(extraBytes, index, lastIndex), tracker, out size);
        }

        public static void SetFixedProperty<TTypeResolver, T>(ArraySegment<byte> bytes, int index, int lastIndex, byte[] extraBytes, T value, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            if (index <= lastIndex)
            {
                var array = bytes.Array;
                Formatter<TTypeResolver, T>.Default.Serialize(ref array, bytes.Offset + FieldOffset(bytes, index), value);
            }
            else
            {
                Formatter<TTypeResolver, T>.Default.Serialize(ref extraBytes, ExtraOffset(extraBytes, index, lastIndex), value);
            }
            tracker.Dirty();
        }

        public static int SerializeFromFormatter<TTypeResolver, T>(ref byte[] bytes, int startOffset, int offset, int index, T value)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref bytes, startOffset + 8 + 4 * index, offset - startOffset);
            return Formatter<TTypeResolver, T>.Default.Serialize(ref bytes, offset, value);
        }

        public static int SerializeFixedLength<TTypeResolver, T>(ref byte[] targetBytes, int startOffset, int offset, int index, int lastIndex, ArraySegment<byte> originalBytes, byte[] extraBytes, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref targetBytes, startOffset + 8 + 4 * index, offset - startOffset);
            var length = Formatter<TTypeResolver, T>.Default.GetLength().Value;
            BinaryUtil.EnsureCapacity(ref targetBytes, offset, length);
            if (index <= lastIndex)
            {
                Buffer.BlockCopy(originalBytes.Array, originalBytes.Offset + FieldOffset(originalBytes, index), targetBytes, offset, length);
            }
            else
            {
                Buffer.BlockCopy(extraBytes, ExtraOffset(extraBytes, index, lastIndex), targetBytes, offset, length);
            }
            return length;
        }

        public static int SerializeCacheSegment<TTypeResolver, T>(ref byte[] targetBytes, int startOffset, int offset, int index, ref CacheSegment<TTypeResolver, T> segment)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref targetBytes, startOffset + 8 + 4 * index, offset - startOffset);
            return segment.Serialize(ref targetBytes, offset);
        }

        /// <summary>Fills in the header's total size and last index; returns the size.</summary>
        public static int WriteSize(ref byte[] bytes, int startOffset, int lastOffset, int lastIndex)
        {
            BinaryUtil.WriteInt32(ref bytes, startOffset, lastOffset - startOffset);
            BinaryUtil.WriteInt32(ref bytes, startOffset + 4, lastIndex);
            return lastOffset - startOffset;
        }

        public static int DirectCopyAll(ArraySegment<byte> originalBytes, ref byte[] targetBytes, int targetOffset)
        {
            BinaryUtil.EnsureCapacity(ref targetBytes, targetOffset, originalBytes.Count);
            Buffer.BlockCopy(originalBytes.Array, originalBytes.Offset, targetBytes, targetOffset, originalBytes.Count);
            return originalBytes.Count;
        }
    }
}
