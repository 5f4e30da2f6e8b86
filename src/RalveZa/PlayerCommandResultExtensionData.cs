/*
 * Type-keyed property bag carried by a command result. Each CommandResultExtensionKey instance is
 * a key matched by reference, and its type parameter makes StoreCustomData and GetCustomData agree
 * on the value type. Storing under the same key again overwrites the earlier value.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class PlayerCommandResultExtensionData
    {
        private Dictionary<ICommandResultExtensionKey, object> customData;

        public PlayerCommandResultExtensionData()
        {
            customData = new Dictionary<ICommandResultExtensionKey, object>();
        }
        
        public T GetCustomData<T>(CommandResultExtensionKey<T> key)
        {
            // A missing key logs an error and returns the type's default, so an unset HtoActivated
            // reads false; ContainsKey checks for a key without the log.
            if (!customData.ContainsKey(key))
            {
                BattleCoreLogger.Error(string.Format("Custom data with key {0} not found.", key));
                return default(T);
            }
            else
            {
                return (T)customData[key];
            }
        }

        public void StoreCustomData<T>(CommandResultExtensionKey<T> key, T data)
        {
            customData[key] = data;
        }

        public bool ContainsKey<T>(CommandResultExtensionKey<T> key)
        {
            return customData.ContainsKey(key);
        }
    }
    
    public class CommandResultExtensionKey<T> : ICommandResultExtensionKey
    {
        
    }
}
