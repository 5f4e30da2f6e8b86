/*
 * Holds the signed-in player's state in memory, apart from the session token. The session token is
 * read from and written to player prefs directly, and every write is saved at once so the token
 * survives a restart. The other tokens live only in properties, and each Exists check treats null
 * and empty alike.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The signed-in player's profile, tokens and balances. The session token is kept in the
    /// player prefs, so the next start can log in with it.
    /// </summary>
    public class UserModel : IUserModel
    {
        /// <summary>
        /// Objective ids completed, kept only in this object; adding an id twice has no effect.
        /// </summary>
        private readonly HashSet<string> completedObjectives = new HashSet<string>();

        public bool loggedIn { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public ItemVO turboUserNameItem { get; set; }
        public string photo_url { get; set; }
        public long xp { get; set; }
        public long level { get; set; }
        public long pvpTier { get; set; }
        public long cred { get; set; }
        public long primaryColorIndex { get; set; }
        public long secondaryColorIndex { get; set; }
        public long softBalance { get; set; }
        public long hardBalance { get; set; }
        public long currencyAcceleratorEndTime { get; set; }
        public string deviceToken { get; set; }

        public string facebookAccessToken { get; set; }
        public bool facebookAccessTokenExists { get { return !string.IsNullOrEmpty(facebookAccessToken); } }
        public void DeleteFacebookAccessToken()
        {
            facebookAccessToken = null;
        }
        public string facebookUsername { get; set; }

        public string turboSessionToken
        {
            get { return PlayerPrefsString.GetValueSafe(PlayerPrefsString.TURBO_SESSION_TOKEN.key); }
            set
            {
                PlayerPrefs.SetString(PlayerPrefsString.TURBO_SESSION_TOKEN.key, value);
                // Save writes to disk right away; otherwise a crash before Unity's own save on
                // quit would lose the token.
                PlayerPrefs.Save();
            }
        }
        public bool turboSessionTokenExists { get { return !string.IsNullOrEmpty(turboSessionToken); } }
        public void DeleteTurboSessionToken()
        {
            // Clears by storing an empty string instead of deleting the key;
            // turboSessionTokenExists counts an empty value as absent.
            PlayerPrefs.SetString(PlayerPrefsString.TURBO_SESSION_TOKEN.key, string.Empty);
            PlayerPrefs.Save();
        }

        public string platformAccessToken { get; set; }
        public bool platformAccessTokenExists { get { return !string.IsNullOrEmpty(platformAccessToken); } }
        public void DeletePlatformAccessToken()
        {
            platformAccessToken = null;
        }
        public string platformUsername { get; set; }

        public void AddCompletedObjective(string objectiveId)
        {
            completedObjectives.Add(objectiveId);
        }

        public bool HasCompletedObjective(string objectiveId)
        {
            return completedObjectives.Contains(objectiveId);
        }
    }
}
