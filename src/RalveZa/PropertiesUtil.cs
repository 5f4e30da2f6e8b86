using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Reads and applies ".properties" settings: one "key = value" a line, '#' or '!' starting a
    /// comment. Keys are dotted in files ("server.host"), underscored in value objects
    /// ("server_host") and camel-cased in static classes ("serverHost").
    /// </summary>
    public static class PropertiesUtil
    {
        const BindingFlags instanceFields = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// The file is a text resource; its path is taken without the extension, as resources are
        /// named. A missing file gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> LoadDictionary(string filename)
        {
            string resourcePath = Path.ChangeExtension(filename, null);
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            return asset != null ? ParseDictionary(asset.text) : new Dictionary<string, string>();
        }

        /// <summary>
        /// A later line with the same key replaces an earlier one. A line with no '=' is skipped.
        /// </summary>
        public static Dictionary<string, string> ParseDictionary(string data)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (string rawLine in data.Split('\n'))
            {
                string line = rawLine.Trim();
                int separator = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || line[0] == '!' || separator < 0)
                {
                    continue;
                }
                dictionary[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return dictionary;
        }

        /// <summary>
        /// Sets each field of target named by a key, the key turned into a field name by keyToName.
        /// Keys with no such field are skipped; a value that does not parse as the field's type is
        /// logged and skipped. bindingFlags 0 takes the public instance fields.
        /// </summary>
        public static void DictionaryToObject(object target, Dictionary<string, string> dictionary, BindingFlags bindingFlags, Func<string, string> keyToName)
        {
            Type type = target.GetType();
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                FieldInfo field = type.GetField(keyToName(pair.Key), bindingFlags == 0 ? instanceFields : bindingFlags);
                if (field == null)
                {
                    continue;
                }
                try
                {
                    field.SetValue(target, ParseValue(pair.Value, field.FieldType));
                }
                catch (Exception e)
                {
                    Logger.Error("Properties: '" + pair.Key + "' can't be set to '" + pair.Value + "': " + e.Message);
                }
            }
        }

        /// <summary>
        /// Every field of source as text, under the key nameToKey makes of the field's name; a null
        /// field gives a null value.
        /// </summary>
        public static Dictionary<string, string> ObjectToDictonary(object source, BindingFlags bindingFlags, Func<string, string> nameToKey)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (FieldInfo field in source.GetType().GetFields(bindingFlags == 0 ? instanceFields : bindingFlags))
            {
                dictionary[nameToKey(field.Name)] = Convert.ToString(field.GetValue(source), CultureInfo.InvariantCulture);
            }
            return dictionary;
        }

        /// <summary>
        /// Sets the static field or property name of type from its text; an unknown name or a value
        /// that does not parse is logged.
        /// </summary>
        public static void SetValueToType(Type type, string name, string value)
        {
            const BindingFlags staticMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            try
            {
                FieldInfo field = type.GetField(name, staticMembers);
                PropertyInfo property = type.GetProperty(name, staticMembers);
                if (field != null)
                {
                    field.SetValue(null, ParseValue(value, field.FieldType));
                }
                else if (property != null)
                {
                    property.SetValue(null, ParseValue(value, property.PropertyType), null);
                }
                else
                {
                    Logger.Error(type.Name + " has no property '" + name + "'");
                }
            }
            catch (Exception e)
            {
                Logger.Error(type.Name + "." + name + " can't be set to '" + value + "': " + e.Message);
            }
        }

        /// <summary>
        /// The value of key, or null when the dictionary has none.
        /// </summary>
        public static string GetKeyValue(string key, Dictionary<string, string> dictionary)
        {
            string value;
            return dictionary.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// "server.login.version" gives "server_login_version".
        /// </summary>
        public static string FileNameToObjectName(string key)
        {
            return key.Replace('.', '_');
        }

        /// <summary>
        /// "server_login_version" gives "server.login.version".
        /// </summary>
        public static string ObjectNameToFileName(string name)
        {
            return name.Replace('_', '.');
        }

        /// <summary>
        /// "battleNetwork.send_time" gives "battleNetworkSendTime".
        /// </summary>
        public static string FileNameToStaticObjectName(string key)
        {
            string[] parts = key.Split('.', '_');
            string name = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                {
                    name += char.ToUpperInvariant(parts[i][0]) + parts[i].Substring(1);
                }
            }
            return name;
        }

        static object ParseValue(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
