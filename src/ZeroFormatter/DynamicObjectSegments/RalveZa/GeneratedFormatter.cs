/*
 * Serializes two achievement prerequisite records and an achievement record into ZeroFormatter's
 * object layout, and reads them back lazily. Each formatter's Serialize writes either a -1 null
 * marker or a header of total size, last field index and one offset per field. It then writes the
 * fields in index order and lets WriteSize fill in the header. Deserialize reads only the size and
 * wraps that byte range in an ObjectSegment subclass, whose properties decode fields from the
 * buffer when accessed. When such a segment is passed back to Serialize, it writes itself, copying
 * its original bytes unless a field was edited or extra fixed bytes were created.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa {
	using global::ZeroFormatter.Formatters;
	using global::ZeroFormatter.Segments;
	using global::ZeroFormatter;
	using global::ZeroFormatter.Internal;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Formatter for the two-field event prerequisite: a string at index 0 and an Int32 at index 1.
	/// </summary>
	public class AchievementPrerequisiteEventVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.AchievementPrerequisiteEventVO>
		where TTypeResolver : ITypeResolver, new()
	{
		
		public AchievementPrerequisiteEventVOFormatter()
		{
		}
		
		public override int? GetLength()
		{
			// There is no fixed length because the string makes the size vary per value, so
			// callers rely on the size that Serialize returns and that the header stores.
			return null;
		}
		
		public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.AchievementPrerequisiteEventVO value)
		{
			// A value returned by Deserialize is already a segment over serialized bytes, so it
			// serializes itself. A null value fails this cast and falls through to the null
			// branch.
			var segment = value as IZeroFormatterSegment;
			if (segment != null)
			{
				return segment.Serialize(ref bytes, offset);
			}
			if (value == null)
			{
                // A -1 in the size slot marks null. Only these 4 bytes are written, and
                // Deserialize consumes the same 4.
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
			}
			var startOffset = offset;

			// Skips the header: 4 bytes of size, 4 of last index and 4 for each offset at indices
			// 0 and 1. That makes 4 + 3 * 4 = 16 bytes before the first field's data.
			offset += 4 + 3 * 4; // append unsafeOffset;

            // Indices must match the ones the segment's properties read (0 for event_id, 1 for
            // total) and rise in order. Each call returns its byte count, which moves offset past
            // the field.
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 0, value.event_id);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 1, value.total);

            // Writes the size and last index 1 into the header and returns the total, for example
            // 16 header bytes plus the string's bytes plus 4 for total.
            return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
		}
		
		public override global::RalveZa.AchievementPrerequisiteEventVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
            // The first Int32 is the whole object's size, header included. It bounds the
            // ArraySegment so the segment sees only this object.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
			// No field is decoded here. The segment reads from this range of the same array on
			// access, so those bytes must stay intact while the object is in use.
			return new AchievementPrerequisiteEventVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}

	/// <summary>
	/// Lazy view of a serialized event prerequisite: the string is cached on first read, and total
	/// is read from the buffer each time.
	/// </summary>
	public class AchievementPrerequisiteEventVOObjectSegment<TTypeResolver> : global::RalveZa.AchievementPrerequisiteEventVO, IZeroFormatterSegment
		where TTypeResolver : ITypeResolver, new()
	{
		private static readonly int[] __elementSizes = { 0,4 };

		readonly ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;
        
		CacheSegment<TTypeResolver, System.String> _event_id;
		
		public AchievementPrerequisiteEventVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
		{
			var originalBytesArray = originalBytes.Array;
			this.__originalBytes = originalBytes;
			// A child tracker records edits to this object. Once it is dirty, Serialize rebuilds
			// the layout instead of copying.
			this.__tracker = dirtyTracker= dirtyTracker.CreateChild();
            // The last index stored in the data, read just after the 4-byte size. The helpers
            // compare it with the schema's index 1.
            this.__binaryLastIndex = BinaryUtil.ReadInt32(ref originalBytesArray, originalBytes.Offset + 4);
			// Uses the schema's last index 1 and the per-index sizes (0 for the variable string, 4
			// for the Int32). A non-null result gives a fixed field room when the stored data ends
			// before it.
			this.__extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 1, AchievementPrerequisiteEventVOObjectSegment<TTypeResolver>.__elementSizes);
			// Wraps the string's stored bytes in a CacheSegment, so it is decoded on first read
			// and a set value replaces it.
			this._event_id = new CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, this.__binaryLastIndex, __tracker));
		}
		
        public override System.String event_id
		{
			get
			{
				return this._event_id.Value;
			}
			set
			{
				this._event_id.Value = value;
			}
		}
        
        public override System.Int32 total
		{
			get
			{
                // Reads index 1 from its slot in the buffer, or from the extra fixed bytes when
                // the stored last index is below 1.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}
        
		public bool CanDirectCopy()
		{
			// Looks only at the tracker. Serialize also rebuilds when extra fixed bytes exist.
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return __originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// Rebuilds when a field was edited or extra fixed bytes exist, because the original
			// range then does not hold the current values.
			if ((this.__extraFixedBytes != null) || this.__tracker.IsDirty)
			{
				var startOffset = offset;

				// Uses the same 16-byte header as the formatter, so the output matches a fresh
				// serialization.
				offset += 4 + 3 * 4; // append unsafeOffset;

                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 0, ref _event_id);
                // The stored last index and the extra fixed bytes decide where the Int32 is taken
                // from.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, __tracker);

                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
			} else {
                // The range already begins with its own size header, so a plain byte copy yields a
                // complete object.
                return ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
			}
		}
	}

	/// <summary>
	/// Formatter for the three-field product prerequisite: a string, an Int32 and a Boolean at
	/// indices 0 to 2.
	/// </summary>
	public class AchievementPrerequisiteProductVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.AchievementPrerequisiteProductVO>
		where TTypeResolver : ITypeResolver, new()
	{
		
		public AchievementPrerequisiteProductVOFormatter()
		{
		}
		
		public override int? GetLength()
		{
			return null;
		}
		
		public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.AchievementPrerequisiteProductVO value)
		{
			var segment = value as IZeroFormatterSegment;
			if (segment != null)
			{
				return segment.Serialize(ref bytes, offset);
			}
			if (value == null)
			{
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
			}
			var startOffset = offset;

			// Header for last index 2: 4 for size, 4 for last index and 3 offsets, so 4 + 4 * 4 =
			// 20 bytes.
			offset += 4 + 4 * 4; // append unsafeOffset;

            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 0, value.catalog_product_id);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 1, value.quantity);
            // The Boolean at index 2 is fixed-length, 1 byte according to the segment's element
            // sizes.
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Boolean>(ref bytes, startOffset, offset, 2, value.consume_on_claim);

            // The last index passed here must be the highest index written above, 2.
            return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
		}
		
		public override global::RalveZa.AchievementPrerequisiteProductVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
			// As with the event record, this keeps a view over the bytes and decodes nothing yet.
			return new AchievementPrerequisiteProductVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}

	public class AchievementPrerequisiteProductVOObjectSegment<TTypeResolver> : global::RalveZa.AchievementPrerequisiteProductVO, IZeroFormatterSegment
		where TTypeResolver : ITypeResolver, new()
	{
		private static readonly int[] __elementSizes = { 0,4,1 };

		readonly ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;
        
		CacheSegment<TTypeResolver, System.String> _catalog_product_id;
		
		public AchievementPrerequisiteProductVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
		{
			var originalBytesArray = originalBytes.Array;
			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker= dirtyTracker.CreateChild();
            this.__binaryLastIndex = BinaryUtil.ReadInt32(ref originalBytesArray, originalBytes.Offset + 4);
			// The sizes { 0, 4, 1 } map index 0 to the string, 1 to the 4-byte quantity and 2 to
			// the 1-byte flag. Data stored with last index 1 would need extra bytes for
			// consume_on_claim.
			this.__extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 2, AchievementPrerequisiteProductVOObjectSegment<TTypeResolver>.__elementSizes);
			this._catalog_product_id = new CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, this.__binaryLastIndex, __tracker));
		}
		
        public override System.String catalog_product_id
		{
			get
			{
				return this._catalog_product_id.Value;
			}
			set
			{
				this._catalog_product_id.Value = value;
			}
		}
        
        public override System.Int32 quantity
		{
			get
			{
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}
        
        public override System.Boolean consume_on_claim
		{
			get
			{
                // Like quantity, this goes through the fixed-property helper with its own index 2,
                // which must match the formatter's.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Boolean>(__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Boolean>(__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}
        
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return __originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// Same rule as the event segment: edits or extra fixed bytes force a full rewrite.
			if ((this.__extraFixedBytes != null) || this.__tracker.IsDirty)
			{
				var startOffset = offset;

				offset += 4 + 4 * 4; // append unsafeOffset;

                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 0, ref _catalog_product_id);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, __tracker);
                // Both fixed fields are written in index order after the string, which keeps the
                // offsets rising.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Boolean>(ref targetBytes, startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, __tracker);

                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
			} else {
                return ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
			}
		}
	}

	/// <summary>
	/// Formatter for the achievement record with seventeen fields, indices 0 to 16, including
	/// lists, a dictionary and nested prerequisite records.
	/// </summary>
	public class AchievementVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.AchievementVO>
		where TTypeResolver : ITypeResolver, new()
	{
		
		public AchievementVOFormatter()
		{
		}
		
		public override int? GetLength()
		{
			return null;
		}
		
		public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.AchievementVO value)
		{
			var segment = value as IZeroFormatterSegment;
			if (segment != null)
			{
				return segment.Serialize(ref bytes, offset);
			}
			if (value == null)
			{
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
			}
			var startOffset = offset;

			// Header for last index 16: 4 + 4 + 17 offsets = 4 + 18 * 4 = 76 bytes.
			offset += 4 + 18 * 4; // append unsafeOffset;

            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 0, value.id);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 1, value.name);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 2, value.description);
            // The List and Dictionary fields rely on the collection formatters that
            // ZeroFormatterInitializer registers for these element types.
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<System.String>>(ref bytes, startOffset, offset, 3, value.tag_ids);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 4, value.group_id);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 5, value.tier);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<System.String>>(ref bytes, startOffset, offset, 6, value.reward_entry_ids);
            // Each nested event record is written with the event formatter above, inside this
            // object's data.
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteEventVO>>(ref bytes, startOffset, offset, 7, value.prerequisite_events);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<System.String>>(ref bytes, startOffset, offset, 8, value.prerequisite_achievement_ids);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteProductVO>>(ref bytes, startOffset, offset, 9, value.prerequisite_product_requirements);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 10, value.repeat);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int64>(ref bytes, startOffset, offset, 11, value.date_begin);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int64>(ref bytes, startOffset, offset, 12, value.date_end);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Double>(ref bytes, startOffset, offset, 13, value.duration);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 14, value.link_key);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 15, value.link_url);
            offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<System.String,System.String>>(ref bytes, startOffset, offset, 16, value.metadata);

            // Index 16, metadata, is the last field, so WriteSize records 16.
            return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 16);
		}
		
		public override global::RalveZa.AchievementVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
			// Returns a segment over the object's full range, whose size comes from the header
			// just read.
			return new AchievementVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
