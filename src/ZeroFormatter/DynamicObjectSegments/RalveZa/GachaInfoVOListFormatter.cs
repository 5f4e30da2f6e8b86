/*
 * Encodes GachaInfoVOList as a ZeroFormatter object with a single indexed field, 0, holding
 * productList. A value that is already a segment serializes itself, null becomes the 4-byte marker
 * -1, and anything else gets a header and then the list. Deserialize turns the -1 marker back into
 * null and otherwise returns a GachaInfoVOListObjectSegment that reads the bytes on demand.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class GachaInfoVOListFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::RalveZa.GachaInfoVOList>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.GachaInfoVOList value)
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
            // Header space is 12 bytes plus 4 for each index past 0, so 12 for last index 0; the
            // list starts right after it.
            offset += (4 * 0) + 12;

            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.GachaInfoVO>>(ref bytes, __startOffset, offset, 0, value.productList);

            return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, __startOffset, offset, 0);
        }

        public override global::RalveZa.GachaInfoVOList Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                // The marker itself is the 4 bytes consumed, not -1.
                byteSize = 4;
                return null;
            }

            return new global::ZeroFormatter.DynamicObjectSegments.RalveZa.GachaInfoVOListObjectSegment<TTypeResolver>(tracker, new global::System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
