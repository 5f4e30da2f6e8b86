/*
 * Serialized definition of one mission objective.
 */
#region


#endregion

namespace RalveZa
{
    public class MissionObjectiveVO : IIdentifiable
    {
        public string name;
        public string description;
        public string trigger_id;
        public int is_primary;
        public int star_quantity;
        public int max_progress;
        public ObjectiveProgressType progress_type;

        public string id { get; set; }

        /// <summary>
        /// Only the value 1 counts as primary; 0, 2 or negative values all return false.
        /// </summary>
        public bool IsPrimary()
        {
            return is_primary == 1;
        }
    }
}
