namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// One value of a trigger script: a constant (value) or a provider named by func, with its own
    /// parameters.
    /// </summary>
    public class TriggerValueVO
    {
        public object value;
        public string func;
        public TriggerValueVO[] @params;
    }
}
