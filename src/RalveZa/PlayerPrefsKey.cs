using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RalveZa
{
    /// <summary>
    /// A PlayerPrefs key with the type of the value stored under it. Every key is registered under
    /// its type when it is made, so hasKey tells how a value read as text for a key must be
    /// stored.
    /// </summary>
    public abstract class PlayerPrefsKey<T>
    {
        static readonly HashSet<string> keys = new HashSet<string>();

        /// <summary>
        /// The keys are the static fields of the typed key classes; making them here registers
        /// every key before the first lookup.
        /// </summary>
        static PlayerPrefsKey()
        {
            RuntimeHelpers.RunClassConstructor(typeof(PlayerPrefsInt).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(PlayerPrefsFloat).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(PlayerPrefsString).TypeHandle);
        }

        public readonly string key;

        protected PlayerPrefsKey(string key)
        {
            this.key = key;
            keys.Add(key);
        }

        public static bool hasKey(string key)
        {
            return keys.Contains(key);
        }
    }
}
