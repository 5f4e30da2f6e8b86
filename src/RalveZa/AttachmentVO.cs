/*
 * Holds the serializable data for an attachment: its visual ids, the slot it fits and the ids of
 * its components. Clone makes an independent copy, IsEmpty decides whether it counts as an empty
 * attachment, and ToString prints the id, slot, visual id and component ids.
 */
using System.Collections.Generic;

namespace RalveZa
{
    [System.Serializable]
    public class AttachmentVO : IdentifiableVO
    {
        public string type;
        public string name;
        public string description;
        public string visual_id;
        public string texture_id;
        public string sprite_id;
        public string particle_id;
        public string animation_id;
        public string slot;
        public List<string> component_list;
        public List<string> tag_ids;

        public AttachmentVO()
        {
        }

        /// <summary>
        /// The component list is copied into a new list, so adding or removing ids on the clone
        /// leaves this object unchanged. The id strings themselves are shared.
        /// </summary>
        public AttachmentVO Clone()
        {
            return new AttachmentVO
            {
                id = id,
                type = type,
                name = name,
                description = description,
                visual_id = visual_id,
                texture_id = texture_id,
                sprite_id = sprite_id,
                particle_id = particle_id,
                animation_id = animation_id,
                slot = slot,
                component_list = new List<string>(component_list)
            };
        }

        public override string ToString()
        {
            return string.Format("[{0} : {1} : {2} : {3}]", id, slot, visual_id, ComponentListToString());
        }

        private string ComponentListToString()
        {
            return "{" + string.Join(", ", component_list.ToArray()) + "}";
        }

        public bool IsEmpty()
        {
            // Counts as empty when there are no component ids or when the name contains "empty" (a
            // case-sensitive match). So "arm_empty" counts as empty even if it lists components.
            return component_list.Count == 0 || name.Contains("empty");
        }
    }
}
