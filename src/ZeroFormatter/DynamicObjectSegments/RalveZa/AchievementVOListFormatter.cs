/*
 * Encodes AchievementVOList as a ZeroFormatter object with one indexed field, 0, the achievements
 * list. Serialize defers to a value that is already a segment, writes -1 for null, and otherwise
 * writes a header and then the list. Deserialize maps a stored size of -1 back to null and wraps
 * any other size in an AchievementVOListObjectSegment over those bytes.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class AchievementVOListFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::RalveZa.AchievementVOList>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // No fixed length, since the list can hold any number of items.
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.AchievementVOList value)
        {
            var segment = value as global::ZeroFormatter.Segments.IZeroFormatterSegment;
            if (segment != null)
            {
                return segment.Serialize(ref bytes, offset);
            }

            if (value == null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }

            var __startOffset = offset;
            // Leave room for the header, which is 12 bytes plus 4 per index above 0; with last
            // index 0 that is 12.
            offset += (4 * 0) + 12;

            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementVO>>(ref bytes, __startOffset, offset, 0, value.achievements);

            return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, __startOffset, offset, 0);
        }

        public override global::RalveZa.AchievementVOList Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            return new global::ZeroFormatter.DynamicObjectSegments.RalveZa.AchievementVOListObjectSegment<TTypeResolver>(tracker, new global::System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
