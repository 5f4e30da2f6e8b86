/*
 * Holds the bundle identifier and version string, and parses that string into a System.Version on
 * request.
 */
using System;

namespace RalveZa
{
    public class BundleVersion
    {
        public static readonly string identifier = "com.ralveza.senso";
        public static readonly string version = "1.18.1.2660";

        public BundleVersion()
        {
        }

        public static Version GetVersion()
        {
            // Parses on every call; "1.18.1.2660" gives Major 1, Minor 18, Build 1, Revision 2660.
            return new Version(version);
        }
    }
}
