using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The keys kept in cloud storage, by type. A null list stands for no keys of that type.
    /// </summary>
    public class PlayerPrefsCollection
    {
        public readonly List<PlayerPrefsString> strings;
        public readonly List<PlayerPrefsInt> ints;
        public readonly List<PlayerPrefsFloat> floats;

        public PlayerPrefsCollection(List<PlayerPrefsString> strings, List<PlayerPrefsInt> ints, List<PlayerPrefsFloat> floats)
        {
            this.strings = strings ?? new List<PlayerPrefsString>();
            this.ints = ints ?? new List<PlayerPrefsInt>();
            this.floats = floats ?? new List<PlayerPrefsFloat>();
        }
    }
}
