namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// A true or false constant of a trigger script.
    /// </summary>
    public class BooleanValue : TriggerValue<bool>
    {
        public override bool GetValue()
        {
            return (bool)value;
        }
    }
}
