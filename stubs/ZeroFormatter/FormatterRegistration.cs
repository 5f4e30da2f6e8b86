// Stand-in for ZeroFormatter's static Formatter class: registers the formatters of collection
// shapes (collections, arrays, dictionaries) of element types that already have one.
using System.Collections.Generic;

namespace ZeroFormatter.Formatters
{
    public static class Formatter
    {
        public static void RegisterCollection<TTypeResolver, TElement, TCollection>()
            where TTypeResolver : ITypeResolver, new()
            where TCollection : ICollection<TElement>, new()
        {
            Formatter<TTypeResolver, TCollection>.Register(new CollectionFormatter<TTypeResolver, TElement, TCollection>());
        }

        public static void RegisterArray<TTypeResolver, T>() where TTypeResolver : ITypeResolver, new()
        {
            Formatter<TTypeResolver, T[]>.Register(new ArrayFormatter<TTypeResolver, T>());
        }

        public static void RegisterDictionary<TTypeResolver, TKey, TValue>() where TTypeResolver : ITypeResolver, new()
        {
            RegisterCollection<TTypeResolver, KeyValuePair<TKey, TValue>, Dictionary<TKey, TValue>>();
            Formatter<TTypeResolver, KeyValuePair<TKey, TValue>>.Register(new KeyValuePairFormatter<TTypeResolver, TKey, TValue>());
        }
    }
}
