namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// The kinds of trigger scripts; typeId is the type a script gives in its data.
    /// </summary>
    public class TriggerType
    {
        /// <summary>
        /// Runs from the start of the game.
        /// </summary>
        public static readonly TriggerType GLOBAL = new TriggerType("global");

        /// <summary>
        /// Runs in every match.
        /// </summary>
        public static readonly TriggerType UNIVERSAL_MATCH = new TriggerType("universal_match");

        /// <summary>
        /// Runs a mission objective; its name and description are the objective's texts.
        /// </summary>
        public static readonly TriggerType OBJECTIVE = new TriggerType("objective");

        public string typeId { get; private set; }

        private TriggerType(string typeId)
        {
            this.typeId = typeId;
        }
    }
}
