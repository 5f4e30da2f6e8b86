using System.Collections.Generic;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
    /// <summary>
    /// Builds match settings and writes player entries into match metadata.
    /// </summary>
    public interface IMatchSettingsFactory
    {
        /// <summary>
        /// Creates the match settings.
        /// </summary>
        /// <returns>The match settings.</returns>
        /// <param name="existingSettings">Existing match settings if any - optional.</param>
        MatchSettingsVO CreateMatchSettings(MatchSettingsVO existingSettings);


        /// <summary>
        /// Creates the match settings.
        /// </summary>
        /// <returns>The match settings.</returns>
        /// <param name="templateId">Template identifier.</param>
        MatchSettingsVO CreateMatchSettings(string templateId);

        /// <summary>
        /// Adds the player match settings.
        /// </summary>
        /// <returns>The player match settings.</returns>
        /// <param name="match">The match being updated</param>
        /// <param name="deckVo">Deck VO.</param>
        /// <param name="playerId">Player identifier.</param>
        string AddPlayerMatchSettings (MatchVO match, UnitDeckVO deckVo, string playerId= null);

        /// <summary>
        /// Adds an AI player and returns the data and key it wrote.
        /// </summary>
        void AddAiPlayerMatchSettings(MatchVO match, out string data, out string key);
        /// <summary>
        /// Adds an AI player without returning data or key.
        /// </summary>
        void AddAiPlayerMatchSettings(MatchVO match);

        /// <summary>
        /// Checks that the match has the player number expected for the gametype. If not, it adds an AI player.
        ///This is just before game commencement since some gametypes don't create two players until after
        /// the match is created, for instance pvp matches where the opponent does not accept the match until after
        /// match creation
        /// </summary>
        /// <param name="match">Match.</param>
        void SanityCheckMatchSettings(MatchVO match);

        /// <summary>
        /// List overload; runs the sanity check on each match.
        /// </summary>
        void SanityCheckMatchSettings(List<MatchVO> matchs);


        /// <summary>
        /// Adds the data to match meta data.
        /// </summary>
        /// <param name="match">Match.</param>
        /// <param name="key">Key.</param>
        /// <param name="data">Data.</param>
        void AddDataToMetaData (MatchVO match, string key, string data);
    }
}
