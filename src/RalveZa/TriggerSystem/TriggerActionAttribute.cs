namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Names a trigger action for the scripts; the id is what a script's action entry gives. The
    /// display name, category, description and format are for the trigger editor.
    /// </summary>
    public class TriggerActionAttribute : TriggerValueAttribute
    {
        public TriggerActionAttribute(string id, string displayName, string category, string description, string format)
            : base(id)
        {
        }
    }
}
