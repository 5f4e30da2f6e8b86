// Stand-in for ZeroFormatter's CacheSegment<TTypeResolver, T>: one variable-size field of a lazily
// read object. It decodes its bytes on first read, and writes back either its original bytes or,
// once read or set, its current value.
using System;
using System.Collections;
using ZeroFormatter.Formatters;

namespace ZeroFormatter.Segments
{
    public class CacheSegment<TTypeResolver, T> where TTypeResolver : ITypeResolver, new()
    {
        readonly DirtyTracker tracker;
        readonly ArraySegment<byte> originalBytes;
        bool hasValue;
        T value;

        /// <summary>originalBytes has no array when the stored object predates this field.</summary>
        public CacheSegment(DirtyTracker tracker, ArraySegment<byte> originalBytes)
        {
            this.tracker = tracker;
            this.originalBytes = originalBytes;
        }

        public T Value
        {
            get
            {
                if (!hasValue)
                {
                    hasValue = true;
                    if (originalBytes.Array != null)
                    {
                        var array = originalBytes.Array;
                        int size;
                        value = Formatter<TTypeResolver, T>.Default.Deserialize(ref array, originalBytes.Offset, tracker, out size);
                    }
                    // Collections are handed out as plain, changeable objects that report no
                    // change, so reading one counts as a change and the owner is re-encoded.
                    if (value is IEnumerable && !(value is string))
                    {
                        tracker.Dirty();
                    }
                }
                return value;
            }
            set
            {
                tracker.Dirty();
                hasValue = true;
                this.value = value;
            }
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if (!hasValue && originalBytes.Array != null)
            {
                return ObjectSegmentHelper.DirectCopyAll(originalBytes, ref targetBytes, offset);
            }
            return Formatter<TTypeResolver, T>.Default.Serialize(ref targetBytes, offset, Value);
        }
    }
}
