/*
 * Wraps the bytes of a serialized AchievementVO so each field is read from the buffer only when
 * accessed. The variable-length fields (strings, lists and the metadata dictionary) each get a
 * CacheSegment built in the constructor. The fixed-size numbers at indexes 5 and 10 to 13 are read
 * and written straight against the buffer through ObjectSegmentHelper, and both kinds share one
 * child dirty tracker. Serialize either copies the original bytes whole or, when something changed
 * or extra fixed bytes exist, rewrites all 17 indexes in order behind a fresh 76-byte header. The
 * indexes used by the constructor, the properties, Serialize and __elementSizes must stay in step.
 */
namespace ZeroFormatter.DynamicObjectSegments.RalveZa
{
    using global::System;
    using global::System.Collections.Generic;

    public class AchievementVOObjectSegment<TTypeResolver> : global::RalveZa.AchievementVO, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The object's own slice of the source buffer, starting at its size prefix; the fixed-size
        /// getters and setters address it by index.
        /// </summary>
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        /// <summary>
        /// Last index stored in the data, read from the header; every field lookup receives it
        /// alongside the field's own index.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Made in the constructor from the stored last index, this type's last index 16 and
        /// __elementSizes; when it is not null, Serialize rebuilds instead of copying.
        /// </summary>
        readonly byte[] __extraFixedBytes;

        /// <summary>
        /// Each CacheSegment holds one variable-length field, decodes its slice on first read and
        /// keeps the result; indexes 5 and 10 to 13 are fixed-size and have none.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _id;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _name;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _description;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>> _tag_ids;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _group_id;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>> _reward_entry_ids;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteEventVO>> _prerequisite_events;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>> _prerequisite_achievement_ids;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteProductVO>> _prerequisite_product_requirements;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _link_key;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String> _link_url;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>> _metadata;

        /// <summary>
        /// Builds every cache up front but decodes nothing yet; the slice must begin at the
        /// object's size prefix and span byteSize bytes, as Deserialize passes it.
        /// </summary>
        public AchievementVOObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            // Local copy of the array reference, needed because ReadInt32 takes the array by ref
            // and a property value cannot be passed that way.
            var bytes = originalBytes.Array;
            this.__originalBytes = originalBytes;
            // One tracker, created as a child of the caller's, is passed to every cache and
            // fixed-size accessor of this object; Serialize and CanDirectCopy consult it.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The size int occupies the first 4 bytes of the slice and the last index the next 4.
            this.__binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            this.__extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 16, __elementSizes);

            // GetSegment picks field 0's bytes out of the slice using the header and the stored
            // last index.
            this._id = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
            this._name = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
            this._description = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 2, __binaryLastIndex, __tracker));
            // tag_ids at index 3 is a list of strings; its cache decodes the whole list on first
            // read.
            this._tag_ids = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 3, __binaryLastIndex, __tracker));
            this._group_id = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 4, __binaryLastIndex, __tracker));
            // Index 6 follows 4 because 5 is tier, a fixed Int32 that has no cache.
            this._reward_entry_ids = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 6, __binaryLastIndex, __tracker));
            this._prerequisite_events = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteEventVO>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 7, __binaryLastIndex, __tracker));
            this._prerequisite_achievement_ids = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 8, __binaryLastIndex, __tracker));
            this._prerequisite_product_requirements = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteProductVO>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 9, __binaryLastIndex, __tracker));
            // Indexes 10 to 13 are skipped here for the same reason: repeat, date_begin, date_end
            // and duration are fixed-size.
            this._link_key = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 14, __binaryLastIndex, __tracker));
            this._link_url = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.String>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 15, __binaryLastIndex, __tracker));
            this._metadata = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 16, __binaryLastIndex, __tracker));
        }

        public override global::System.String id
        {
            get
            {
                // Decoded from field 0's bytes on first access, then served from the cache.
                return this._id.Value;
            }
            set
            {
                // Replaces the cached value; the CacheSegment was given __tracker, which Serialize
                // checks when choosing between copying and rebuilding.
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

        public override global::System.Collections.Generic.List<global::System.String> tag_ids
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

        public override global::System.String group_id
        {
            get
            {
                // group_id at index 4 is the last cached field before the fixed tier.
                return this._group_id.Value;
            }
            set
            {
                this._group_id.Value = value;
            }
        }

        public override global::System.Int32 tier
        {
            get
            {
                // Reads tier at index 5 on every call rather than caching it; the helper gets the
                // stored last index and __extraFixedBytes along with the buffer so it can locate
                // the 4 bytes.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 5, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                // Goes through the same index, buffer, extra bytes and tracker as the getter, so
                // the getter and setter must both keep using index 5.
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 5, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Collections.Generic.List<global::System.String> reward_entry_ids
        {
            get
            {
                // Index 6, the first cached field after tier.
                return this._reward_entry_ids.Value;
            }
            set
            {
                this._reward_entry_ids.Value = value;
            }
        }

        public override global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteEventVO> prerequisite_events
        {
            get
            {
                // A list of AchievementPrerequisiteEventVO at index 7; its items are decoded
                // through what TTypeResolver supplies when the cache first decodes.
                return this._prerequisite_events.Value;
            }
            set
            {
                this._prerequisite_events.Value = value;
            }
        }

        public override global::System.Collections.Generic.List<global::System.String> prerequisite_achievement_ids
        {
            get
            {
                return this._prerequisite_achievement_ids.Value;
            }
            set
            {
                this._prerequisite_achievement_ids.Value = value;
            }
        }

        public override global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteProductVO> prerequisite_product_requirements
        {
            get
            {
                // Index 9, the last cached field before the fixed block at 10 to 13.
                return this._prerequisite_product_requirements.Value;
            }
            set
            {
                this._prerequisite_product_requirements.Value = value;
            }
        }

        public override global::System.Int32 repeat
        {
            get
            {
                // repeat is the Int32 at index 10, the first of the four fixed fields between
                // prerequisite_product_requirements and link_key.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 10, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(this.__originalBytes, 10, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int64 date_begin
        {
            get
            {
                // date_begin and date_end are 8-byte Int64 values at indexes 11 and 12; their
                // element sizes of 8 must match the type used here.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int64>(this.__originalBytes, 11, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int64>(this.__originalBytes, 11, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Int64 date_end
        {
            get
            {
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int64>(this.__originalBytes, 12, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int64>(this.__originalBytes, 12, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.Double duration
        {
            get
            {
                // duration is an 8-byte Double at index 13, the last fixed field.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Double>(this.__originalBytes, 13, this.__binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Double>(this.__originalBytes, 13, this.__binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::System.String link_key
        {
            get
            {
                // link_key resumes the cached fields at index 14, after the fixed block.
                return this._link_key.Value;
            }
            set
            {
                this._link_key.Value = value;
            }
        }

        public override global::System.String link_url
        {
            get
            {
                return this._link_url.Value;
            }
            set
            {
                this._link_url.Value = value;
            }
        }

        public override global::System.Collections.Generic.Dictionary<global::System.String, global::System.String> metadata
        {
            get
            {
                // metadata at index 16 is the last index, the value that CreateExtraFixedBytes and
                // WriteSize receive as 16.
                return this._metadata.Value;
            }
            set
            {
                this._metadata.Value = value;
            }
        }

        public bool CanDirectCopy()
        {
            // True while no change has been tracked; unlike Serialize, it does not look at
            // __extraFixedBytes.
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            // Hands out the original slice, not a copy of its bytes.
            return this.__originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Rebuild when a field changed or when __extraFixedBytes exists; only if neither holds
            // do the stored bytes match what this object would write.
            if (__extraFixedBytes != null || this.__tracker.IsDirty)
            {
                var __startOffset = offset;
                // The header is 12 bytes plus 4 per index above 0, so 12 + 4 × 16 = 76 bytes come
                // before field 0.
                offset += (4 * 16) + 12;
                // SerializeCacheSegment writes each cached field at offset, records where it
                // starts under its index, and returns its length; the calls run in index order so
                // the fields follow one another.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 0, ref this._id);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 1, ref this._name);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 2, ref this._description);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(ref targetBytes, __startOffset, offset, 3, ref this._tag_ids);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 4, ref this._group_id);
                // Fixed-size fields take their bytes from the original buffer or __extraFixedBytes
                // through the stored last index, since they have no cache to serialize from.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 5, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(ref targetBytes, __startOffset, offset, 6, ref this._reward_entry_ids);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteEventVO>>(ref targetBytes, __startOffset, offset, 7, ref this._prerequisite_events);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::System.String>>(ref targetBytes, __startOffset, offset, 8, ref this._prerequisite_achievement_ids);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::RalveZa.AchievementPrerequisiteProductVO>>(ref targetBytes, __startOffset, offset, 9, ref this._prerequisite_product_requirements);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, __startOffset, offset, 10, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                // Each Int64 call adds 8 bytes and each Int32 call adds 4, matching
                // __elementSizes.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int64>(ref targetBytes, __startOffset, offset, 11, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int64>(ref targetBytes, __startOffset, offset, 12, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Double>(ref targetBytes, __startOffset, offset, 13, this.__binaryLastIndex, this.__originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 14, ref this._link_key);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.String>(ref targetBytes, __startOffset, offset, 15, ref this._link_url);
                // metadata is written last, at index 16, so its end marks the object's total size.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>>(ref targetBytes, __startOffset, offset, 16, ref this._metadata);

                // Writes the total size and last index 16 into the header and returns the byte
                // count, which is offset minus the start.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 16);
            }
            else
            {
                // Nothing to rebuild: copy the original slice as it is and return its length.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(this.__originalBytes, ref targetBytes, offset);
            }
        }

        /// <summary>
        /// Byte size per index: 0 for variable-length fields and 4 or 8 for the fixed numbers. It
        /// must list all 17 indexes in order and agree with the fixed types used in the properties
        /// and Serialize.
        /// </summary>
        private static readonly int[] __elementSizes = new[]{
            0, // 0: id: String
            0, // 1: name: String
            0, // 2: description: String
            0, // 3: tag_ids: List<String>
            0, // 4: group_id: String
            4, // 5: tier: Int32
            0, // 6: reward_entry_ids: List<String>
            0, // 7: prerequisite_events: List<AchievementPrerequisiteEventVO>
            0, // 8: prerequisite_achievement_ids: List<String>
            0, // 9: prerequisite_product_requirements: List<AchievementPrerequisiteProductVO>
            4, // 10: repeat: Int32
            8, // 11: date_begin: Int64
            8, // 12: date_end: Int64
            8, // 13: duration: Double
            0, // 14: link_key: String
            0, // 15: link_url: String
            0, // 16: metadata: Dictionary<String,String>
        };

    }
}
