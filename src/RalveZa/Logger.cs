namespace RalveZa
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The game's logger; every message goes to the engine console. A message logged with a level
    /// is shown only while the logger is enabled and its level passes the lists: an included level
    /// always shows, an excluded one never does, and a non-empty filter list shows only its own
    /// levels. Errors and fatals are always reported.
    /// </summary>
    public static class Logger
    {
        public static bool enabled = true;
        public static bool showDateTime;
        public static string dateTimeFormat;

        static HashSet<int> filterLevels = new HashSet<int>();
        static HashSet<int> includeLevels = new HashSet<int>();
        static HashSet<int> excludeLevels = new HashSet<int>();

        /// <summary>
        /// Each list is written as level numbers and ranges, for example "21,22,100-106". Null or
        /// empty clears the list.
        /// </summary>
        public static void SetFilterLevels(string levels)
        {
            filterLevels = ParseLevels(levels);
        }

        public static void SetIncludeLevels(string levels)
        {
            includeLevels = ParseLevels(levels);
        }

        public static void SetExcludeLevels(string levels)
        {
            excludeLevels = ParseLevels(levels);
        }

        public static void Log(object message, Enum level = null)
        {
            if (IsShown(level))
            {
                UnityEngine.Debug.Log(Format(message, level));
            }
        }

        public static void Log(object message, UnityEngine.Object context, Enum level)
        {
            if (IsShown(level))
            {
                UnityEngine.Debug.Log(Format(message, level), context);
            }
        }

        public static void Debug(object message)
        {
            Log(message);
        }

        public static void Info(object message)
        {
            Log(message);
        }

        public static void Warn(object message)
        {
            if (enabled)
            {
                UnityEngine.Debug.LogWarning(Format(message, null));
            }
        }

        public static void Warn(object message, UnityEngine.Object context)
        {
            if (enabled)
            {
                UnityEngine.Debug.LogWarning(Format(message, null), context);
            }
        }

        public static void Warning(object message)
        {
            Warn(message);
        }

        public static void Error(object message)
        {
            UnityEngine.Debug.LogError(Format(message, null));
        }

        public static void Error(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogError(Format(message, null), context);
        }

        public static void Fatal(object message)
        {
            Error(message);
        }

        public static void Fatal(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        public static void Fatal(Exception exception, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogException(exception, context);
        }

        static bool IsShown(Enum level)
        {
            if (!enabled)
            {
                return false;
            }
            if (level == null)
            {
                return true;
            }

            int value = Convert.ToInt32(level);
            if (includeLevels.Contains(value))
            {
                return true;
            }
            if (excludeLevels.Contains(value))
            {
                return false;
            }
            return filterLevels.Count == 0 || filterLevels.Contains(value);
        }

        static string Format(object message, Enum level)
        {
            string text = level != null ? "[" + level + "] " + message : Convert.ToString(message);
            return showDateTime ? DateTime.Now.ToString(dateTimeFormat) + " " + text : text;
        }

        static HashSet<int> ParseLevels(string levels)
        {
            var parsed = new HashSet<int>();
            if (string.IsNullOrEmpty(levels))
            {
                return parsed;
            }

            // A piece that is not a number or a range of numbers is skipped.
            foreach (string part in levels.Split(','))
            {
                string[] range = part.Trim().Split('-');
                int first, last;
                if (int.TryParse(range[0], out first) && int.TryParse(range[range.Length - 1], out last))
                {
                    for (int level = first; level <= last; level++)
                    {
                        parsed.Add(level);
                    }
                }
            }
            return parsed;
        }
    }
}
