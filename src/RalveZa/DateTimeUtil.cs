using System;

namespace RalveZa
{
    /// <summary>
    /// Times as the server counts them: milliseconds since the Unix epoch, UTC.
    /// </summary>
    public static class DateTimeUtil
    {
        public static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetMillisecondsSinceEpoch()
        {
            return (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
        }

        public static DateTime FromMillisecondsSinceEpoch(long milliseconds)
        {
            return epoch.AddMilliseconds(milliseconds);
        }

        /// <summary>
        /// The device's local time with its UTC offset, in ISO 8601 form.
        /// </summary>
        public static string GetDeviceTime()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
        }
    }
}
