/*
 * Resolves type names through Type.GetType and keeps each successful result in a static
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public static class TypeCache
	{
		private static readonly Dictionary<string, Type> _typeCache = new Dictionary <string, Type>();

		public static Type GetType(string typeName)
		{
			Type type;
			if (_typeCache.TryGetValue(typeName, out type))
			{
				return type;
			}

			type = Type.GetType(typeName);
			// A name that does not resolve returns null and is not stored, so each later call
			// repeats the lookup.
			if (type != null)
			{
				_typeCache.Add(typeName, type);
			}
			return type;
		}
	}
}
