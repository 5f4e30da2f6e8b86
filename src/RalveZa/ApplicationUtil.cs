/*
 * Static helpers for the platform value and a user name with its whitespace removed.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace RalveZa
{
    public class ApplicationUtil
    {
        public static RuntimePlatform platform
        {
        	// This is a constant: every call yields RuntimePlatform.Android.
        	get{ return RuntimePlatform.Android; }
        }

        public static string UserName
        {
            get
            {
                // A non-empty forced name wins. Otherwise, an OS account name that contains a
                // space loses all of its whitespace, so "a b" becomes "ab".
                if (!string.IsNullOrEmpty(GameProperties.forcedUserName))
                    return GameProperties.forcedUserName;

                string userName = Environment.UserName;
                if (userName.Contains(" "))
                    userName = Regex.Replace(userName, "\\s+", string.Empty);

                return userName;
            }
        }
    }
}
