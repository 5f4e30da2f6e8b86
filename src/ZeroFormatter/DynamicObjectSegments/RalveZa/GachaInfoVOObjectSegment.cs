/*
 * Wraps the bytes of a serialized GachaInfoVO. id, at index 0, is decoded on first read through a
 * CacheSegment, while the five Int32 counts at indexes 1 to 5 are read and written against the
 * buffer through ObjectSegmentHelper. All of them share one child dirty tracker created in the
 * constructor. Serialize copies the original slice whole when the tracker is clean and no extra
 * fixed bytes were made; otherwise it writes a 32-byte header, then id, then the five counts in
 * index order.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class GachaInfoVOObjectSegment<TTypeResolver> : global::RalveZa.GachaInfoVO, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        /// <summary>
        /// Built from the stored last index, this type's last index 5 and __elementSizes; a
        /// non-null value makes Serialize rebuild.
        /// </summary>
        readonly byte[] __extraFixedBytes;

        /// <summary>
        /// The only cached field; the counts have no cache and are read from the buffer each time.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _id;

        public GachaInfoVOObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            // Local copy of the array reference so it can be passed by ref to ReadInt32.
            var bytes = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The stored last index is the int 4 bytes into the slice, after the size.
            this.__binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            this.__extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 5, __elementSizes);

            // GetSegment locates id's bytes through the header; decoding waits for the first read
            // of id.
            this._id = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
        }

        public override global::System.String id
        {
            get
            {
                return this._id.Value;
            }
            set
            {
                this._id.Value = value;
            }
        }

        public override global::System.Int32 coins
        {
            get
            {
                // coins is the Int32 at index 1; the stored last index and __extraFixedBytes are
                // passed so the helper can locate its 4 bytes.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 1, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                // The setter uses the same index, buffer, extra bytes and tracker as the getter;
                // changing either index alone would split reads from writes.
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 1, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int32 cards
        {
            get
            {
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 2, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 2, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int32 sensos
        {
            get
            {
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 3, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 3, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int32 rares
        {
            get
            {
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 4, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 4, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int32 epics
        {
            get
            {
                // epics at index 5 is this type's last index, the value passed to
                // CreateExtraFixedBytes and WriteSize.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 5, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 5, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public bool CanDirectCopy()
        {
            // Only the tracker is consulted here, whereas Serialize also rebuilds when
            // __extraFixedBytes is set.
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A tracked change or extra fixed bytes means the stored bytes may not match a fresh
            // write, so the object is rebuilt field by field.
            if (__extraFixedBytes != null || this.__tracker.IsDirty)
            {
                var __startOffset = offset;
                // 12 + 4 × 5 = 32 header bytes come before id, the same space the formatter
                // reserves.
                offset += (4 * 5) + 12;
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 0, ref this._id);
                // Each count adds 4 bytes, taken from the original buffer or __extraFixedBytes
                // since no cache holds them.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 3, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 4, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 5, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);

                // Writes the size and last index 5 into the header and returns offset minus the
                // start.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 5);
            }
            else
            {
                // Clean path: copy the original slice and return its length.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
            }
        }

        /// <summary>
        /// One byte size per index from 0 to 5: 0 for the variable-length id and 4 for each Int32;
        /// the order and sizes must match the property indexes.
        /// </summary>
        private static readonly int[] __elementSizes = new[]{
            0, // 0: id: String
            4, // 1: coins: Int32
            4, // 2: cards: Int32
            4, // 3: sensos: Int32
            4, // 4: rares: Int32
            4, // 5: epics: Int32
        };

    }
}
