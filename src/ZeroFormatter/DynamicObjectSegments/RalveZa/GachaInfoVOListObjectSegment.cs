/*
 * Exposes a serialized GachaInfoVOList as an object whose productList is decoded from the original
 * bytes only on first access. The constructor takes the last index from the header and builds a
 * CacheSegment for field 0 on a child of the caller's dirty tracker; the property reads and
 * assigns through it. Serialize returns a straight copy of the original bytes unless the tracker
 * is dirty or extra fixed bytes exist. In those cases it writes a fresh header and the cached
 * list.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class GachaInfoVOListObjectSegment<TTypeResolver> : global::RalveZa.GachaInfoVOList, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;

        /// <summary>
        /// Caches the decoded list; assigning productList replaces it, and the cache was given
        /// __tracker.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.GachaInfoVO>> _productList;

        public GachaInfoVOListObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The stored last index sits 4 bytes into the slice, after the size int.
            this.__binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            this.__extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 0, __elementSizes);

            this._productList = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.GachaInfoVO>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
        }

        public override global::System.Collections.Generic.List<global::RalveZa.GachaInfoVO> productList
        {
            get
            {
                return this._productList.Value;
            }
            set
            {
                this._productList.Value = value;
            }
        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Either condition means the stored bytes may not match what this object would write,
            // so they are rebuilt; otherwise the copy below is exact.
            if (__extraFixedBytes != null || this.__tracker.IsDirty)
            {
                var __startOffset = offset;
                offset += (4 * 0) + 12;
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.GachaInfoVO>>(ref targetBytes, __startOffset, offset, 0, ref this._productList);

                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 0);
            }
            else
            {
                // Copies the whole original slice and returns its length.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
            }
        }

        private static readonly int[] __elementSizes = new[]{
            0, // 0: productList: List<GachaInfoVO>
        };

    }
}
