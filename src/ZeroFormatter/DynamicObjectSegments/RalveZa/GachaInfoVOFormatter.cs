/*
 * Encodes GachaInfoVO as a ZeroFormatter object with six indexed fields: id at 0 and the five
 * Int32 counts at 1 to 5. Serialize lets an existing segment write itself, writes -1 for null, and
 * otherwise writes a header and then each field through its formatter in index order. Deserialize
 * returns null for a stored size of -1 and otherwise a GachaInfoVOObjectSegment over the object's
 * bytes.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class GachaInfoVOFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::RalveZa.GachaInfoVO>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Variable length because id is a string of any size.
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.GachaInfoVO value)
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
            // The header is 12 bytes plus 4 per index above 0, so 12 + 4 × 5 = 32 bytes come
            // before id.
            offset += (4 * 5) + 12;

            // Each call writes its field at offset, records that position under its index, and
            // returns the bytes used; these indexes must match the segment class and its
            // __elementSizes.
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.String>(ref bytes, __startOffset, offset, 0, value.id);
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, __startOffset, offset, 1, value.coins);
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, __startOffset, offset, 2, value.cards);
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, __startOffset, offset, 3, value.sensos);
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, __startOffset, offset, 4, value.rares);
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, __startOffset, offset, 5, value.epics);

            // Stamps the total size and last index 5 into the header and returns the byte count.
            return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, __startOffset, offset, 5);
        }

        public override global::RalveZa.GachaInfoVO Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            return new global::ZeroFormatter.DynamicObjectSegments.RalveZa.GachaInfoVOObjectSegment<TTypeResolver>(tracker, new global::System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
