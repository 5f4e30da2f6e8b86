/*
 * Stands in for a deserialized AchievementVOList and reads its achievements list from the original
 * bytes only when it is first asked for. The constructor takes the last index from the header and
 * puts field 0 behind a CacheSegment that uses a child dirty tracker; the property getter and
 * setter go through that cache. Serialize copies the stored bytes unchanged when nothing is dirty
 * and no extra fixed bytes were made. Otherwise it writes a new header and the current list.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class AchievementVOListObjectSegment<TTypeResolver> : global::RalveZa.AchievementVOList, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// This object's slice of the buffer, size prefix included; GetBufferReference hands it out
        /// and DirectCopyAll copies it.
        /// </summary>
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;

        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementVO>> _achievements;

        public AchievementVOListObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            this.__originalBytes = originalBytes;
            // Created from the caller's tracker with CreateChild and shared by this object's field
            // cache; CanDirectCopy and Serialize consult it.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            this.__extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 0, __elementSizes);

            this._achievements = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementVO>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
        }

        public override global::System.Collections.Generic.List<global::RalveZa.AchievementVO> achievements
        {
            get
            {
                return this._achievements.Value;
            }
            set
            {
                this._achievements.Value = value;
            }
        }

        /// <summary>
        /// True only while the tracker reports no changes, which is part of the test Serialize uses
        /// for its copy path.
        /// </summary>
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
            if (__extraFixedBytes != null || this.__tracker.IsDirty)
            {
                var __startOffset = offset;
                // Header of 12 bytes plus 4 × 0, the same layout the formatter writes.
                offset += (4 * 0) + 12;
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementVO>>(ref targetBytes, __startOffset, offset, 0, ref this._achievements);

                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 0);
            }
            else
            {
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
            }
        }

        private static readonly int[] __elementSizes = new[]{
            0, // 0: achievements: List<AchievementVO>
        };

    }
}
