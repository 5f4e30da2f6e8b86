/*
 * A unit's static definition as loaded data: names, level, rarity, visual ids per skin, class,
 * attachment slots with default attachments, point values, costs and flags. Derived properties
 * classify the unit from its fields. It counts as a building when it has a "building" attachment
 * slot, as senso when its id starts with "unit_senso_", and as loot when its id contains "radar".
 * The lock id comes from unit_class, and the default skin and visual ids come from visual_ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    [Serializable]
    public class UnitVO : IdentifiableVO
    {
        public string name;

        public string description;

        public int upgrade_level;

        public string rarity_id;
        
        public Dictionary<String, String> visual_ids;
        
        public string unit_class;

        public List<string> attachment_slots;

        public List<SlotAttachmentTupleVO> default_attachments;

        public int point_value;

        public int ai_point_value;
        
        public string dropped_loot_id;

        public int deploy_cost;

        public int generated_funds_income;

        public bool strafe;

        public bool echo;
        public bool neurospecial;
        public int neurospecial_explosion_damage;

        public bool isBuilding
        {
            // attachment_slots must be set; a null list throws NullReferenceException here.
            get { return attachment_slots.Contains ("building"); }
        }

        public bool isSenso
        {
            get { return id.StartsWith ("unit_senso_"); }
        }

        public bool isLoot
        {
            get { return id.Contains ("radar"); }
        }

        public string lockId
        {
            // For example, unit_class "Tank" gives "feature_unit_tank"; ToLower uses the current
            // culture.
            get { return "feature_unit_" + unit_class.ToLower (); }
        }

        public override string ToString ()
        {
            // Lists only the skin keys; visual_ids must be non-null here, unlike in the default id
            // properties.
            return String.Format ("[id={0}, skins=[{1}]]", id, String.Join (",", visual_ids.Keys.ToArray ()));
        }

        public string defaultSkinId
        {
            get
            {
                // Takes the key of the first entry in the dictionary's enumeration, or an empty
                // string when visual_ids is null or empty.
                return visual_ids != null && visual_ids.Count > 0 ? visual_ids.First().Key : string.Empty;
            }
        }

        public string defaultVisualId
        {
            get
            {
                // Same choice as defaultSkinId but returns that entry's value.
                return visual_ids != null && visual_ids.Count > 0 ? visual_ids.First().Value : string.Empty;
            }
        }
    }

    [Serializable]
    public class SlotAttachmentTupleVO
    {
        public string id;

        public string slot;

        public AttachmentVO attachmentVO;

        /// <summary>
        /// This constructor leaves attachmentVO null.
        /// </summary>
        public SlotAttachmentTupleVO(string slot, string id)
        {
            this.slot = slot;
            this.id = id;
        }
    }
}
