/*
 * Binary formatters and lazy views for five data classes in the ZeroFormatter object layout. The
 * layout is a 4-byte total size, a 4-byte last field index, one 4-byte slot per field index, then
 * the field data. Each formatter writes a plain object by reserving that header and serializing
 * its fields in index order, and writes null as the size -1. Deserialize returns an ObjectSegment
 * subclass that wraps the byte range and decodes properties on access, sharing a child
 * DirtyTracker with its cached fields. A segment copies its original bytes when it can and
 * otherwise rebuilds the layout, so field indexes, element sizes and header sizes must agree
 * between a formatter, its segment and data already written.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;
using ZeroFormatter.Segments;

// NOTE: Generated from ZeroFormatterGenerator

#pragma warning disable 219
#pragma warning disable 618
#pragma warning disable 612
#pragma warning disable 414
#pragma warning disable 168

namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;

    /// <summary>
    /// Writes and reads ProductVO with thirteen field indexes, 0 through 12. The header is 8 + 4 *
    /// 13 = 60 bytes.
    /// </summary>
    public class ProductVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.ProductVO>
        where TTypeResolver : ITypeResolver, new()
    {
        public ProductVOFormatter()
        {
        }

        /// <summary>
        /// Null tells callers the encoded size varies with the data, so they cannot reserve a fixed
        /// width for this type.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        /// <summary>
        /// Returns the number of bytes written starting at offset. The byte array is passed by ref
        /// so helpers can replace it with a larger one when the data does not fit.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.ProductVO value)
        {
            // A value that came from Deserialize is already a segment over its source bytes.
            // Handing it back lets it copy those bytes unchanged instead of re-encoding every
            // property.
            var segment = value as IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);

            // Null is stored as a bare size of -1 and no header, so it takes exactly 4 bytes.
            // Deserialize checks for this marker.
            if (value == null)
            {
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                // startOffset stays at the object's start so each field helper and WriteSize can
                // fill in header slots relative to it while offset moves past the data.
                var startOffset = offset;
                // Reserves the header: 4 bytes of size, 4 bytes of last index, and 13 index slots
                // of 4 bytes (8 + 52 = 60). If a field is added, both this figure and the last
                // index passed to WriteSize have to change.
                offset += 60;
                // Each call writes one field at offset, records it under the given index and
                // returns its byte count, which advances offset. The index numbers form the wire
                // contract with ProductVOObjectSegment.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 0, value.id);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 1, value.name);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 2, value.description);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 3, value.image_url);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<string>>(ref bytes, startOffset, offset, 4, value.tag_ids);
                // Index 5 is a bool. It is written through the same helper as the variable-length
                // fields, and its 1-byte width matches __elementSizes[5] in the segment class.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, bool>(ref bytes, startOffset, offset, 5, value.deleted);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<string>>(ref bytes, startOffset, offset, 6, value.related_product_ids);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 7, value.pack_quantity);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 8, value.conditions);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 9, value.shop_entry_id);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, long>(ref bytes, startOffset, offset, 10, value.date_created);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, long>(ref bytes, startOffset, offset, 11, value.date_updated);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, long>(ref bytes, startOffset, offset, 12, value.experience);
                // Writes the total size and last index 12 into the reserved header and returns the
                // bytes used. For example, a start at 100 and an end at 260 gives 160.
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 12);

            }
        }

        /// <summary>
        /// Reads a ProductVO at offset and reports through byteSize how many bytes it took. The
        /// tracker becomes the parent of the new segment's own tracker.
        /// </summary>
        public override global::RalveZa.ProductVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The first int holds either the whole object's byte length, header included, or the
            // -1 null marker.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            // The ArraySegment is a view over the caller's array, not a copy. The returned object
            // therefore reads from that buffer for as long as it lives, and later changes to the
            // buffer show through its properties.
            return new ProductVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A ProductVO subclass that serves its properties from serialized bytes. Variable-length
    /// fields go through CacheSegment fields, and fixed-width ones are read and written in place
    /// through ObjectSegmentHelper.
    /// </summary>
    public class ProductVOObjectSegment<TTypeResolver> : global::RalveZa.ProductVO, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Width in bytes of each field index, with 0 marking variable-length fields. The fixed
        /// ones are 5 (bool, 1), 7 (int, 4), and 10 to 12 (long, 8 each). The entries must stay in
        /// step with the property types and with the indexes used in both Serialize methods.
        /// </summary>
        static readonly int[] __elementSizes = { 0, 0, 0, 0, 0, 1, 0, 4, 0, 0, 8, 8, 8, };
        /// <summary>
        /// The exact byte range this object was read from, starting at its size prefix. Direct
        /// copies write it out whole.
        /// </summary>
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        /// <summary>
        /// The last field index stored in the data, read from the header rather than assumed to be
        /// 12. Lookups use it to tell which indexes the bytes actually contain.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Built from the stored last index, the type's last index and __elementSizes. Whenever it
        /// is non-null, Serialize takes the rebuild path instead of copying __originalBytes.
        /// </summary>
        readonly byte[] __extraFixedBytes;


        /// <summary>
        /// One cache per variable-length field. Fixed-width fields 5, 7, 10, 11 and 12 have no
        /// cache and go through the helper calls in their properties.
        /// </summary>
        CacheSegment<TTypeResolver, string> _id;
        CacheSegment<TTypeResolver, string> _name;
        CacheSegment<TTypeResolver, string> _description;
        CacheSegment<TTypeResolver, string> _image_url;
        CacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>> _tag_ids;
        CacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>> _related_product_ids;
        CacheSegment<TTypeResolver, string> _conditions;
        CacheSegment<TTypeResolver, string> _shop_entry_id;

        /// <summary>
        /// Expects originalBytes to start at the size prefix, as Deserialize passes it. The last
        /// index at offset 4 has to be read before the field segments are built, because each
        /// lookup needs it.
        /// </summary>
        public ProductVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var array = originalBytes.Array;
            __originalBytes = originalBytes;
            // Edits made through this object are recorded on a child of the caller's tracker, and
            // the CacheSegments and fixed-property helpers below all receive this same child.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The int after the 4-byte size prefix is the last field index of the stored data.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref array, originalBytes.Offset + 4);
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 12, __elementSizes);

            // Each cache gets the slice for its index, located through the header and
            // __binaryLastIndex, and the shared tracker. Value then decodes from that slice when
            // read and records a write when assigned.
            _id = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
            _name = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
            _description = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 2, __binaryLastIndex, __tracker));
            _image_url = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 3, __binaryLastIndex, __tracker));
            _tag_ids = new CacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 4, __binaryLastIndex, __tracker));
            // Indexes 5 and 7 are skipped here because they are fixed-width, so the cached indexes
            // run 0-4, 6, 8 and 9.
            _related_product_ids = new CacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 6, __binaryLastIndex, __tracker));
            _conditions = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 8, __binaryLastIndex, __tracker));
            _shop_entry_id = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 9, __binaryLastIndex, __tracker));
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

        public override global::System.String name
        {
            get
            {
                return this._name.Value;
            }
            set
            {
                this._name.Value = value;
            }
        }

        public override global::System.String description
        {
            get
            {
                return this._description.Value;
            }
            set
            {
                this._description.Value = value;
            }
        }

        public override global::System.String image_url
        {
            get
            {
                return this._image_url.Value;
            }
            set
            {
                this._image_url.Value = value;
            }
        }

        public override global::System.Collections.Generic.List<string> tag_ids
        {
            get
            {
                return this._tag_ids.Value;
            }
            set
            {
                this._tag_ids.Value = value;
            }
        }

        public override global::System.Boolean deleted
        {
            get
            {
                // Reads the bool at index 5 through the helper, passing __extraFixedBytes along
                // with the original bytes. Unlike the string fields, nothing is cached in a field.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, bool>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                // Writes the new bool through the helper and hands it the tracker. The later
                // Serialize call depends on that tracker, since its dirty state decides between
                // copying and rebuilding.
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, bool>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public override global::System.Collections.Generic.List<string> related_product_ids
        {
            get
            {
                return this._related_product_ids.Value;
            }
            set
            {
                this._related_product_ids.Value = value;
            }
        }

        public override global::System.Int32 pack_quantity
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 7, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 7, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public override global::System.String conditions
        {
            get
            {
                return this._conditions.Value;
            }
            set
            {
                this._conditions.Value = value;
            }
        }

        public override global::System.String shop_entry_id
        {
            get
            {
                return this._shop_entry_id.Value;
            }
            set
            {
                this._shop_entry_id.Value = value;
            }
        }

        public override global::System.Int64 date_created
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, long>(__originalBytes, 10, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, long>(__originalBytes, 10, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public override global::System.Int64 date_updated
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, long>(__originalBytes, 11, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, long>(__originalBytes, 11, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public override global::System.Int64 experience
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, long>(__originalBytes, 12, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, long>(__originalBytes, 12, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        /// <summary>
        /// True only while no edit has been recorded on this object's tracker. It does not check
        /// __extraFixedBytes, which Serialize also tests.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        /// <summary>
        /// Returns the source view itself, not a copy, so callers see the same underlying array.
        /// </summary>
        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        /// <summary>
        /// Returns the bytes written at offset. Rebuilding happens when __extraFixedBytes exists or
        /// the tracker is dirty; otherwise the original range is copied as is.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // Reserves the same 60-byte header as ProductVOFormatter.Serialize so both paths
                // produce the same layout.
                offset += 60;
                // Cached fields are passed by ref, so the helper can write either the cached value
                // or the untouched source slice and update the cache as it goes.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 0, ref this._id);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 1, ref this._name);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 2, ref this._description);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 3, ref this._image_url);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>>(ref targetBytes, startOffset, offset, 4, ref this._tag_ids);
                // Fixed-width fields are written from the original bytes or __extraFixedBytes
                // through the tracker, using __binaryLastIndex to tell where each value lives.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, bool>(ref targetBytes, startOffset, offset, 5, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<string>>(ref targetBytes, startOffset, offset, 6, ref this._related_product_ids);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 7, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 8, ref this._conditions);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 9, ref this._shop_entry_id);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, long>(ref targetBytes, startOffset, offset, 10, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, long>(ref targetBytes, startOffset, offset, 11, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, long>(ref targetBytes, startOffset, offset, 12, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                // Closes the header with last index 12, the type's full index count rather than
                // the stored __binaryLastIndex, so the rebuilt data always carries all thirteen
                // slots.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 12);
            }
            else
            {
                // Copies the unchanged source range straight into targetBytes, size prefix
                // included, and returns its length.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// Writes and reads ProductVOList, which has a single field at index 0. Its header is 8 + 4 * 1
    /// = 12 bytes.
    /// </summary>
    public class ProductVOListFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.ProductVOList>
        where TTypeResolver : ITypeResolver, new()
    {
        public ProductVOListFormatter()
        {
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.ProductVOList value)
        {
            var segment = value as IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);

            if (value == null)
            {
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var startOffset = offset;
                // 12 bytes covers the size, the last index and one slot for index 0.
                offset += 12;
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.ProductVO>>(ref bytes, startOffset, offset, 0, value.productList);
                // Last index 0 matches the single productList field. The returned size includes
                // the 12-byte header.
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
            }
        }

        /// <summary>
        /// Same null convention as the other formatters: -1 gives null with byteSize 4, and
        /// anything else is wrapped as a lazy segment over byteSize bytes.
        /// </summary>
        public override global::RalveZa.ProductVOList Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            return new ProductVOListObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A lazy ProductVOList that holds the encoded list in one cache segment. The list of ProductVO
    /// is decoded from the bytes only when productList is read.
    /// </summary>
    public class ProductVOListObjectSegment<TTypeResolver> : global::RalveZa.ProductVOList, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// A single 0 entry, because the only field is a variable-length list.
        /// </summary>
        static readonly int[] __elementSizes = { 0, };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;


        CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.ProductVO>> _productList;

        public ProductVOListObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var array = originalBytes.Array;
            __originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            __binaryLastIndex = BinaryUtil.ReadInt32(ref array, originalBytes.Offset + 4);
            // Passes 0 as the type's last index, matching the one field slot.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 0, __elementSizes);

            // The list is cached as a whole, so reading productList decodes the list once through
            // the cache rather than on each read.
            _productList = new CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.ProductVO>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
        }

        public override global::System.Collections.Generic.List<global::RalveZa.ProductVO> productList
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
            return __originalBytes;
        }

        /// <summary>
        /// Same choice as ProductVOObjectSegment.Serialize between a field-by-field rebuild with a
        /// 12-byte header and a raw copy of the source range.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                offset += 12;
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.ProductVO>>(ref targetBytes, startOffset, offset, 0, ref this._productList);
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
            }
            else
            {
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// Writes and reads UpgradePrerequisiteTagVO with a string at index 0 and an int at index 1.
    /// The header is 8 + 4 * 2 = 16 bytes.
    /// </summary>
    public class UpgradePrerequisiteTagVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.UpgradePrerequisiteTagVO>
        where TTypeResolver : ITypeResolver, new()
    {
        public UpgradePrerequisiteTagVOFormatter()
        {
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.UpgradePrerequisiteTagVO value)
        {
            var segment = value as IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);

            if (value == null)
            {
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var startOffset = offset;
                // The 16 bytes are size, last index and two 4-byte slots.
                offset += 16;
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 0, value.id);
                // Last index 1 closes the header, and the return value counts the header plus both
                // fields.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 1, value.quantity);
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);

            }
        }

        public override global::RalveZa.UpgradePrerequisiteTagVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            return new UpgradePrerequisiteTagVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A lazy UpgradePrerequisiteTagVO where id comes from a cache and quantity is read and written
    /// in place as a fixed 4-byte int.
    /// </summary>
    public class UpgradePrerequisiteTagVOObjectSegment<TTypeResolver> : global::RalveZa.UpgradePrerequisiteTagVO, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Index 0 is the variable-length string and index 1 is the 4-byte int.
        /// </summary>
        static readonly int[] __elementSizes = { 0, 4, };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;


        CacheSegment<TTypeResolver, string> _id;

        public UpgradePrerequisiteTagVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var array = originalBytes.Array;
            __originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            __binaryLastIndex = BinaryUtil.ReadInt32(ref array, originalBytes.Offset + 4);
            // 1 is the type's last index here, compared against the stored __binaryLastIndex when
            // the extra fixed bytes are built.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);

            _id = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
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

        /// <summary>
        /// quantity has no cache field, so each get goes back to the helper, and each set goes
        /// through the tracker so Serialize switches to rebuilding.
        /// </summary>
        public override global::System.Int32 quantity
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        /// <summary>
        /// Rebuilds with a 16-byte header when changed or when extra fixed bytes exist, and
        /// otherwise copies the source range.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                offset += 16;
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 0, ref this._id);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
            }
            else
            {
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// Writes and reads UpgradePrerequisiteProductVO. It has the same two-field layout as
    /// UpgradePrerequisiteTagVOFormatter: id at 0, quantity at 1, 16-byte header.
    /// </summary>
    public class UpgradePrerequisiteProductVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.UpgradePrerequisiteProductVO>
        where TTypeResolver : ITypeResolver, new()
    {
        public UpgradePrerequisiteProductVOFormatter()
        {
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.UpgradePrerequisiteProductVO value)
        {
            var segment = value as IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);

            if (value == null)
            {
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var startOffset = offset;
                offset += 16;
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 0, value.id);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 1, value.quantity);
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);

            }
        }

        public override global::RalveZa.UpgradePrerequisiteProductVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            return new UpgradePrerequisiteProductVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A lazy UpgradePrerequisiteProductVO laid out the same way as
    /// UpgradePrerequisiteTagVOObjectSegment. Its indexes and sizes must change together with its
    /// formatter, not with the tag class.
    /// </summary>
    public class UpgradePrerequisiteProductVOObjectSegment<TTypeResolver> : global::RalveZa.UpgradePrerequisiteProductVO, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// id is variable length at index 0 and quantity is a 4-byte int at index 1.
        /// </summary>
        static readonly int[] __elementSizes = { 0, 4, };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;


        CacheSegment<TTypeResolver, string> _id;

        public UpgradePrerequisiteProductVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var array = originalBytes.Array;
            __originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            __binaryLastIndex = BinaryUtil.ReadInt32(ref array, originalBytes.Offset + 4);
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);

            _id = new CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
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

        public override global::System.Int32 quantity
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, this.__tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, this.__tracker);
            }
        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                offset += 16;
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, startOffset, offset, 0, ref this._id);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, this.__tracker);
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
            }
            else
            {
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// Writes and reads UpgradeInputItemVO with id at index 0 and quantity at index 1, using the
    /// same 16-byte header as the two prerequisite formatters.
    /// </summary>
    public class UpgradeInputItemVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.UpgradeInputItemVO>
        where TTypeResolver : ITypeResolver, new()
    {
        public UpgradeInputItemVOFormatter()
        {
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.UpgradeInputItemVO value)
        {
            var segment = value as IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);

            if (value == null)
            {
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var startOffset = offset;
                // Reserves size, last index and two field slots (8 + 2 * 4 = 16) before writing id
                // and quantity.
                offset += 16;
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string>(ref bytes, startOffset, offset, 0, value.id);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 1, value.quantity);
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);

            }
        }

        /// <summary>
        /// A -1 size gives null and consumes 4 bytes. Any other size wraps that many bytes from
        /// offset in a lazy UpgradeInputItemVOObjectSegment.
        /// </summary>
        public override global::RalveZa.UpgradeInputItemVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            // The segment shares the caller's array instead of copying it, so the buffer must not
            // be reused while the result is still in use.
            return new UpgradeInputItemVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}

#pragma warning restore 168
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 618
#pragma warning restore 612
