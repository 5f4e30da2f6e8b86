namespace RalveZa
{
    /// <summary>
    /// An active boost: what it boosts, by how much, and until when (milliseconds since the Unix
    /// epoch).
    /// </summary>
    public class Accelerator
    {
        public EAcceleratorType type;
        public float modifier;
        public long endTime;
    }
}
