namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// A text constant of a trigger script.
    /// </summary>
    public class StringValue : TriggerValue<string>
    {
        public override string GetValue()
        {
            return (string)value;
        }
    }
}
