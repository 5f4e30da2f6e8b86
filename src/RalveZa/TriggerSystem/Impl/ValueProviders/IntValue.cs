namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// A whole number constant of a trigger script.
    /// </summary>
    public class IntValue : TriggerValue<int>
    {
        public override int GetValue()
        {
            return (int)value;
        }
    }
}
