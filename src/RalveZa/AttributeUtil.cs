/*
 * Finds types marked with a given attribute by scanning every type in every assembly loaded into
 * the current AppDomain, then indexes them by the attribute's id, optionally grouped by its
 * category. Each call to GetTypesByAttribute or to a dictionary builder repeats the full scan. The
 * builders assign by key, so a later type with the same id, or the same category and id, replaces
 * an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalveZa
{
	public class AttributeUtil
	{
		private static Dictionary<Type, List<Type>> cache;

		public static List<Type> GetTypesByAttribute<T>()
		{
			return InternalGetTypesByAttribute<T>();
		}

		private static List<Type> InternalGetCachedTypesByAttribute<T>()
		{
			if (cache == null)
			{
				cache = GenerateCache();
			}

			return cache[typeof(T)];
		}

		private static Dictionary<Type, List<Type>> GenerateCache()
		{
			return null;
		}

		private static List<Type> InternalGetTypesByAttribute<T>()
		{
			List<Type> returnValue = new List<Type>();

			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					// Inherit is true, so a subclass also matches when its base carries an
					// attribute declared as inherited.
					if (type.GetCustomAttributes(typeof(T), true).Length > 0)
					{
						returnValue.Add(type);
					}
				}
			}

			return returnValue;
		}

		public static T GetAttribute<T>(Type t) where T : Attribute
		{
			// Gives null when the type lacks the attribute and throws if it carries more than one
			// instance.
			return (T)Attribute.GetCustomAttribute(t, typeof(T));
		}

		public static Dictionary<string, Type> GetAttributeDictionary<T>() where T : Attribute, INamedAttribute
		{
			Dictionary<string, Type> dictionary = new Dictionary<string, Type>();
			List<Type> types = GetTypesByAttribute<T>();

			foreach (var type in types)
			{
				T instanceAttribute = GetAttribute<T>(type);
				dictionary[instanceAttribute.id] = type;
			}

			return dictionary;
		}

		public static Dictionary<string, Dictionary<string, Type>> GetCategorizedAttributeDictionary<T>() where T : Attribute, ICategorizedNamedAttribute
		{
			Dictionary<string, Dictionary<string, Type>> dictionary = new Dictionary<string, Dictionary<string, Type>>();
			List<Type> types = GetTypesByAttribute<T>();

			foreach (var type in types)
			{
				T instanceAttribute = GetAttribute<T>(type);
				// The inner map is made on the first type of each category; e.g. (Unit, a) and
				// (Unit, b) end up as keys a and b in one map.
				if (!dictionary.ContainsKey(instanceAttribute.category))
				{
					dictionary[instanceAttribute.category] = new Dictionary<string, Type>();
				}
				dictionary[instanceAttribute.category][instanceAttribute.id] = type;
			}

			return dictionary;
		}

		public static Dictionary<string, Dictionary<string, TDicttype>> GetCategorizedAttributeDictionary<T, TDicttype>(Func<Type, TDicttype> trans) where T : Attribute, ICategorizedNamedAttribute
		{
			Dictionary<string, Dictionary<string, TDicttype>> dictionary = new Dictionary<string, Dictionary<string, TDicttype>>();
			List<Type> types = GetTypesByAttribute<T>();

			foreach (var type in types)
			{
				T instanceAttribute = GetAttribute<T>(type);
				if (!dictionary.ContainsKey(instanceAttribute.category))
				{
					dictionary[instanceAttribute.category] = new Dictionary<string, TDicttype>();
				}
				// trans runs once per matched type; its result is stored in place of the Type.
				dictionary[instanceAttribute.category][instanceAttribute.id] = trans(type);
			}

			return dictionary;
		}
	}
}
