namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// The null constant of a trigger script.
    /// </summary>
    public class NullValue : TriggerValue<object>
    {
        public override object GetValue()
        {
            return null;
        }
    }
}
