/*
 * Reads and writes UpgradeInputItemVO, UpgradeVO and UpgradeVOList in ZeroFormatter's object
 * layout. That layout is a 4-byte total size, a 4-byte last index and one 4-byte offset per member
 * index, followed by the member data. Each formatter's Deserialize reads only the size and wraps
 * the bytes in the matching ObjectSegment. The segment decodes a member only when its property is
 * read. On Serialize, a formatter handed a segment calls the segment's own Serialize. That method
 * copies the original bytes unchanged when nothing was modified, and otherwise rebuilds the object
 * member by member.
 */
using System;
using System.Collections.Generic;
using RalveZa;
using ZeroFormatter.Formatters;
using ZeroFormatter.Segments;

namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
	/// <summary>
	/// UpgradeInputItemVOObjectSegment
	/// </summary>
	public class UpgradeInputItemVOObjectSegment<TTypeResolver> : global::RalveZa.UpgradeInputItemVO, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{
				/// <summary>
				/// Fixed byte width per member index: 0 marks a variable-length member (the string
				/// id), and 4 marks the Int32 quantity at index 1.
				/// </summary>
				private readonly static int[] __elementSizes = new int[] { 0, 4 };
		/// <summary>
		/// The slice of the shared buffer this object was read from. It is kept for lazy reads and
		/// for the direct-copy path.
		/// </summary>
		private readonly ArraySegment<byte> __originalBytes;
		/// <summary>
		/// A child tracker for this object. Setting a cached member marks it dirty, which forces
		/// Serialize to rebuild instead of copying.
		/// </summary>
		private readonly DirtyTracker __tracker;
		/// <summary>
		/// The last member index stored in the bytes. It can be lower than the index this type
		/// declares when the data holds fewer members.
		/// </summary>
		private readonly int __binaryLastIndex;
		/// <summary>
		/// Extra space for fixed-size members beyond __binaryLastIndex. Serialize rebuilds whenever
		/// it is not null.
		/// </summary>
		private readonly byte[] __extraFixedBytes;

		/// <summary>
		/// Lazily decodes and caches the id string from the index 0 segment.
		/// </summary>
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String> _id;


		public UpgradeInputItemVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
		{
					var bytes = originalBytes.Array;
		__originalBytes = originalBytes;
		__tracker = dirtyTracker = dirtyTracker.CreateChild();
		// The last index is read from the 4 bytes that follow the leading size field.
		__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
		// Passes 1 as the declared last index, so the extra bytes are computed against members 0
		// and 1.
		__extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);
	_id = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));

		}

		public override System.String id
		{
			get
			{
								return _id.Value;
			
			}
			set { _id.Value = value;; }
		}

		/// <summary>
		/// quantity has no cache. It is read from, and written into, its 4-byte slot at index 1
		/// through ObjectSegmentHelper on each access.
		/// </summary>
		public override System.Int32 quantity
		{
			get
			{
								return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
			
			}
			set
			{
				ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);;
			}
		}

		/// <summary>
		/// Direct copy is allowed only while no tracked member has been changed.
		/// </summary>
		public bool CanDirectCopy()
		{
		    return !__tracker.IsDirty;
		}

		/// <summary>
		/// Returns the original slice itself, not a copy.
		/// </summary>
		public System.ArraySegment<byte> GetBufferReference()
		{
			return __originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// Rebuilds when either a member changed or the stored data lacks fixed members that
			// this type declares.
			if (__extraFixedBytes != null || __tracker.IsDirty)
			{
						var startOffset = offset;
		// The header is 16 bytes: 4 for the size, 4 for the last index, and 4 for each offset of
		// indexes 0 and 1.
		offset += 16;
		// Each member call writes its offset into the header at startOffset and returns the number
		// of bytes it appended.
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 0, ref this._id);
		offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
		// Completes the header with the total size and last index 1, and returns the byte count
		// written.
		return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);

			}
			else
			{
				// When unchanged, the original bytes are copied as one block.
				return ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
			}
		}

	}
		/// <summary>
		/// Formatter for UpgradeVO
		/// </summary>
		public class UpgradeVOFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.UpgradeVO>		where TTypeResolver : ITypeResolver, new()
		{

			public UpgradeVOFormatter()
			{
			}

			public override int? GetLength()
			{
				// Object lengths vary with their strings and collections, so no fixed length is
				// reported.
				return null;
			}

			public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.UpgradeVO value)
			{
				{
					var segment = value as IZeroFormatterSegment;
					// An object that is already a segment writes itself, which allows the
					// unchanged direct-copy path.
					if (segment != null) return segment.Serialize(ref bytes, offset);
				}
					if (value == null)
					{
						// A null object is written as size -1 and takes exactly 4 bytes.
						ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
						return 4;
					}
				var startOffset = offset;
				// The header is 56 bytes: the 8-byte size and last index, plus 12 offsets for
				// indexes 0 to 11.
				offset += 56;
		// Members are written in index order 0 to 11. Each returned length advances offset to the
		// next write position.
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 0, value.id);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 1, value.name);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 2, value.description);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.String>(ref bytes, startOffset, offset, 3, value.upgrade_level);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 4, value.xp);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteTagVO>>(ref bytes, startOffset, offset, 5, value.prerequisite_tag_records);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteProductVO>>(ref bytes, startOffset, offset, 6, value.prerequisite_product_records);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeInputItemVO>>(ref bytes, startOffset, offset, 7, value.input_product_records);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(ref bytes, startOffset, offset, 8, value.input_tag_records);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, string[]>(ref bytes, startOffset, offset, 9, value.output_reward_entry_ids);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int64>(ref bytes, startOffset, offset, 10, value.timer_duration);
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(ref bytes, startOffset, offset, 11, value.timer_skip_price);
				// Passes 11 as the last index, which matches the 12 members written above.
				return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 11);
			}

			public override global::RalveZa.UpgradeVO Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
			{
				// The leading Int32 is either the object's total byte size or the -1 null marker.
				byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);

				if (byteSize == -1)
				{
					// A null object consumes only the 4 marker bytes.
					byteSize = 4;
					return null;
				}
				// No members are decoded here. The segment keeps a view of the same byte array for
				// later reads.
				return new UpgradeVOObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
			}
		}

	/// <summary>
	/// UpgradeVOObjectSegment
	/// </summary>
	public class UpgradeVOObjectSegment<TTypeResolver> : global::RalveZa.UpgradeVO, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{
				/// <summary>
				/// Indexes 4 (xp, Int32) and 10 (timer_duration, Int64) are fixed-size. All other
				/// indexes hold variable-length data.
				/// </summary>
				private readonly static int[] __elementSizes = new int[] { 0, 0, 0, 0, 4, 0, 0, 0, 0, 0, 8, 0 };
		private readonly ArraySegment<byte> __originalBytes;
		private readonly DirtyTracker __tracker;
		private readonly int __binaryLastIndex;
		private readonly byte[] __extraFixedBytes;

		/// <summary>
		/// There is one cache per variable-length member. xp and timer_duration have no cache,
		/// because they are read from their fixed slots.
		/// </summary>
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String> _id;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String> _name;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String> _description;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String> _upgrade_level;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteTagVO>> _prerequisite_tag_records;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteProductVO>> _prerequisite_product_records;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeInputItemVO>> _input_product_records;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>> _input_tag_records;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, string[]> _output_reward_entry_ids;
		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>> _timer_skip_price;


		public UpgradeVOObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
		{
					var bytes = originalBytes.Array;
		__originalBytes = originalBytes;
		__tracker = dirtyTracker = dirtyTracker.CreateChild();
		__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
		// Passes 11 as the declared last index, so fixed members missing from older data get extra
		// space.
		__extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 11, __elementSizes);
	// Each cache is given the byte segment for its own index. Indexes 4 and 10 are skipped here.
	_id = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
	_name = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
	_description = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 2, __binaryLastIndex, __tracker));
	_upgrade_level = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.String>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 3, __binaryLastIndex, __tracker));
	_prerequisite_tag_records = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteTagVO>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 5, __binaryLastIndex, __tracker));
	_prerequisite_product_records = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteProductVO>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 6, __binaryLastIndex, __tracker));
	_input_product_records = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeInputItemVO>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 7, __binaryLastIndex, __tracker));
	_input_tag_records = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 8, __binaryLastIndex, __tracker));
	_output_reward_entry_ids = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, string[]>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 9, __binaryLastIndex, __tracker));
	_timer_skip_price = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 11, __binaryLastIndex, __tracker));

		}

		public override System.String id
		{
			get
			{
								return _id.Value;
			
			}
			set { _id.Value = value;; }
		}

		public override System.String name
		{
			get
			{
								return _name.Value;
			
			}
			set { _name.Value = value;; }
		}

		public override System.String description
		{
			get
			{
								return _description.Value;
			
			}
			set { _description.Value = value;; }
		}

		public override System.String upgrade_level
		{
			get
			{
								return _upgrade_level.Value;
			
			}
			set { _upgrade_level.Value = value;; }
		}

		/// <summary>
		/// Reads and writes the 4-byte slot at index 4 on every access, rather than holding a
		/// cached value.
		/// </summary>
		public override System.Int32 xp
		{
			get
			{
								return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, __tracker);
			
			}
			set
			{
				ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, value, __tracker);;
			}
		}

		public override System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteTagVO> prerequisite_tag_records
		{
			get
			{
								return _prerequisite_tag_records.Value;
			
			}
			set { _prerequisite_tag_records.Value = value;; }
		}

		public override System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteProductVO> prerequisite_product_records
		{
			get
			{
								return _prerequisite_product_records.Value;
			
			}
			set { _prerequisite_product_records.Value = value;; }
		}

		public override System.Collections.Generic.List<global::RalveZa.UpgradeInputItemVO> input_product_records
		{
			get
			{
								return _input_product_records.Value;
			
			}
			set { _input_product_records.Value = value;; }
		}

		public override System.Collections.Generic.Dictionary<string, int> input_tag_records
		{
			get
			{
								return _input_tag_records.Value;
			
			}
			set { _input_tag_records.Value = value;; }
		}

		public override string[] output_reward_entry_ids
		{
			get
			{
								return _output_reward_entry_ids.Value;
			
			}
			set { _output_reward_entry_ids.Value = value;; }
		}

		/// <summary>
		/// Reads and writes the 8-byte slot at index 10 on every access.
		/// </summary>
		public override System.Int64 timer_duration
		{
			get
			{
								return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int64>(__originalBytes, 10, __binaryLastIndex, __extraFixedBytes, __tracker);
			
			}
			set
			{
				ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int64>(__originalBytes, 10, __binaryLastIndex, __extraFixedBytes, value, __tracker);;
			}
		}

		public override System.Collections.Generic.Dictionary<string, int> timer_skip_price
		{
			get
			{
								return _timer_skip_price.Value;
			
			}
			set { _timer_skip_price.Value = value;; }
		}

		/// <summary>
		/// Returns true only while the tracker is not dirty. Serialize uses the same tracker state
		/// to choose between copying and rebuilding.
		/// </summary>
		public bool CanDirectCopy()
		{
		    return !__tracker.IsDirty;
		}

		public System.ArraySegment<byte> GetBufferReference()
		{
			return __originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// Uses the same rule as the smaller segment: rebuild on a change or on missing fixed
			// members, otherwise copy.
			if (__extraFixedBytes != null || __tracker.IsDirty)
			{
						var startOffset = offset;
		// 56 bytes of header for last index 11, the same as in UpgradeVOFormatter.Serialize.
		offset += 56;
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 0, ref this._id);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 1, ref this._name);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 2, ref this._description);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.String>(ref targetBytes, startOffset, offset, 3, ref this._upgrade_level);
		// Fixed members are written from the original bytes or the extra bytes, in their place
		// between the cached members.
		offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 4, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteTagVO>>(ref targetBytes, startOffset, offset, 5, ref this._prerequisite_tag_records);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradePrerequisiteProductVO>>(ref targetBytes, startOffset, offset, 6, ref this._prerequisite_product_records);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeInputItemVO>>(ref targetBytes, startOffset, offset, 7, ref this._input_product_records);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(ref targetBytes, startOffset, offset, 8, ref this._input_tag_records);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string[]>(ref targetBytes, startOffset, offset, 9, ref this._output_reward_entry_ids);
		offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int64>(ref targetBytes, startOffset, offset, 10, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, int>>(ref targetBytes, startOffset, offset, 11, ref this._timer_skip_price);
		// Records total size and last index 11 in the header and returns the number of bytes
		// written.
		return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 11);

			}
			else
			{
				// Copies the untouched original bytes in one block.
				return ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
			}
		}

	}
		/// <summary>
		/// Formatter for UpgradeVOList
		/// </summary>
		public class UpgradeVOListFormatter<TTypeResolver> : Formatter<TTypeResolver, global::RalveZa.UpgradeVOList>		where TTypeResolver : ITypeResolver, new()
		{

			public UpgradeVOListFormatter()
			{
			}

			public override int? GetLength()
			{
				// A list of upgrades has no fixed byte length.
				return null;
			}

			public override int Serialize(ref byte[] bytes, int offset, global::RalveZa.UpgradeVOList value)
			{
				{
					var segment = value as IZeroFormatterSegment;
					// Hands an existing segment to its own Serialize, as UpgradeVOFormatter does.
					if (segment != null) return segment.Serialize(ref bytes, offset);
				}
					if (value == null)
					{
						ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
						return 4;
					}
				var startOffset = offset;
				// The header is 12 bytes: size, last index, and the single offset for index 0.
				offset += 12;
		offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeVO>>(ref bytes, startOffset, offset, 0, value.productList);
				// Last index 0, because productList is the only member.
				return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
			}

			public override global::RalveZa.UpgradeVOList Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
			{
				// Reads the total size, or -1 for null.
				byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);

				if (byteSize == -1)
				{
					byteSize = 4;
					return null;
				}
				// Wraps the byte range lazily. productList is decoded on first read.
				return new UpgradeVOListObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
			}
		}

	/// <summary>
	/// UpgradeVOListObjectSegment
	/// </summary>
	public class UpgradeVOListObjectSegment<TTypeResolver> : global::RalveZa.UpgradeVOList, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{
				/// <summary>
				/// The single member, productList, is variable-length.
				/// </summary>
				private readonly static int[] __elementSizes = new int[] { 0 };
		private readonly ArraySegment<byte> __originalBytes;
		private readonly DirtyTracker __tracker;
		private readonly int __binaryLastIndex;
		private readonly byte[] __extraFixedBytes;

		private ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeVO>> _productList;


		public UpgradeVOListObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
		{
					var bytes = originalBytes.Array;
		__originalBytes = originalBytes;
		__tracker = dirtyTracker = dirtyTracker.CreateChild();
		__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
		// Passes 0 as the declared last index, so the extra fixed bytes cover only index 0.
		__extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 0, __elementSizes);
	_productList = new ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeVO>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));

		}

		public override System.Collections.Generic.List<global::RalveZa.UpgradeVO> productList
		{
			get
			{
								return _productList.Value;
			
			}
			set { _productList.Value = value;; }
		}

		public bool CanDirectCopy()
		{
		    return !__tracker.IsDirty;
		}

		public System.ArraySegment<byte> GetBufferReference()
		{
			return __originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			if (__extraFixedBytes != null || __tracker.IsDirty)
			{
						var startOffset = offset;
		// Reserves the same 12-byte header as the formatter.
		offset += 12;
		offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.List<global::RalveZa.UpgradeVO>>(ref targetBytes, startOffset, offset, 0, ref this._productList);
		return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);

			}
			else
			{
				// Copies the original bytes unchanged when the list was not modified through the
				// setter.
				return ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
			}
		}

	}
}
