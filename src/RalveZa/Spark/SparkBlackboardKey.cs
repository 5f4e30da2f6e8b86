namespace RalveZa.Spark
{
    /// <summary>
    /// A blackboard key: its id names the entry, T is the type stored under it.
    /// </summary>
    public class SparkBlackboardKey<T> : ISparkBlackboardKey
    {
        public SparkBlackboardKey(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }

        public override string ToString()
        {
            return id;
        }
    }
}
