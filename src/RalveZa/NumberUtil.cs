using System;
using System.Text.RegularExpressions;

namespace RalveZa
{
    /// <summary>
    /// Implements minor utility functions for checking String patterns or derived data.
    /// </summary>
    public static class NumberUtil
    {
        // Regex matching base-8, base-10, base-16 or base-2 integers and 
        // base-10 real numbers.
        private static readonly Regex _isNumericRegex =
          new Regex(@"^(0x[0-9a-f]+|0b[01]+|0[0-7]*|((?!0)|[-+]|(?=0+\.))(\d*\.)?\d+(e\d+)?)$");

        /// <summary>
        /// Prefixes and hex digits must be lowercase, since no ignore-case option is set. An empty
        /// string returns false, and a null value throws.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            return _isNumericRegex.IsMatch(value);
        }
    }
}
