namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// A number with a fraction, from a trigger script.
    /// </summary>
    public class FloatValue : TriggerValue<float>
    {
        public override float GetValue()
        {
            return (float)value;
        }
    }
}
