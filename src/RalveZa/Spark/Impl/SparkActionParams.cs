using System.Collections.Generic;
using strange.extensions.pool.api;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The parameters of one candidate action, by key name; pooled, so a returned instance is
    /// emptied before it is handed out again.
    /// </summary>
    public class SparkActionParams : IPoolable
    {
        private readonly Dictionary<string, object> actionParams = new Dictionary<string, object>();

        public void AddActionParam<T>(SparkActionParamKey<T> key, T value)
        {
            actionParams[key.name] = value;
        }

        public T GetParam<T>(SparkActionParamKey<T> key)
        {
            return GetParam<T>(key.name);
        }

        /// <summary>
        /// Throws when the parameter is missing.
        /// </summary>
        public T GetParam<T>(string name)
        {
            return (T)actionParams[name];
        }

        public void Restore()
        {
            actionParams.Clear();
        }

        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
        }

        public bool retain { get; private set; }
    }
}
