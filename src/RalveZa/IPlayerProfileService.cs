using System.Collections.Generic;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Loads player profiles and manages the profile picture.
    /// </summary>
    public interface IPlayerProfileService
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Init();

		/// <summary>
		/// Requests the player profile.
		/// </summary>
		/// <param name="userId">User identifier.</param>
		/// <param name="onStartResponseHandler">On start response handler.</param>
		void RequestPlayerProfile(string userId, PlayerProfileResponseHandler onStartResponseHandler);

        //Cache the player's chosen profile pic and update it on the server
        void SetProfilePicture(string filename);

        /// <summary>
        /// Get the deck out of the player profile response
        /// </summary>
        /// <param name="response">Player profile response.</param>
        /// <returns>The deck.</returns>
        UnitDeckVO GetDeckFromProfileResponse(GetPlayerProfileResponseVO response);

        /// <summary>
        /// Returns all profile pictures that are unlocked for this player
        /// </summary>
        /// <returns>List of profile picture file Ids</returns>
        List<string> GetProfilePictureIds();
    }
}
