using System.Collections.Generic;
using System.Linq;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The entries of a blackboard by key id, each with the scope that decides when it is dropped.
    /// </summary>
    public class BlackboardStorage
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, SparkBlackboardStorageScope> scopes = new Dictionary<string, SparkBlackboardStorageScope>();

        public void Store(string id, object value, SparkBlackboardStorageScope scope)
        {
            values[id] = value;
            scopes[id] = scope;
        }

        public bool Contains(string id)
        {
            return values.ContainsKey(id);
        }

        /// <summary>
        /// The default of T when nothing is stored under the id.
        /// </summary>
        public T Get<T>(string id)
        {
            object value;
            return values.TryGetValue(id, out value) ? (T)value : default(T);
        }

        public void Clear(SparkBlackboardStorageScope scope)
        {
            foreach (string id in scopes.Where(entry => entry.Value == scope).Select(entry => entry.Key).ToList())
            {
                values.Remove(id);
                scopes.Remove(id);
            }
        }
    }
}
