using UnityEngine;
using System.Collections.Generic;


namespace RalveZa{
    /// <summary>
    /// Takes a specific AI state as the last known condition of the game
    /// and calculates a list of commands, and then uses a CommandInvoker to
    /// play each of them in order.
    /// </summary>
    public interface IPlaybackController
    {
        /// <summary>
        /// Gets a value indicating whether a skip was requested by the user. Use this for mid-turn cleanups.
        /// </summary>
        /// <value><c>true</c> if is skip queried; otherwise, <c>false</c>.</value>
        bool isSkipQueried { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is focused on playback.
        /// </summary>
        /// <value><c>true</c> if is playback; otherwise, <c>false</c>.</value>
        bool isPlayback { get; }

        /// <summary>
        /// Start the specified command list.
        /// </summary>
        /// <param name="playerCommands">Command list.</param>
        void StartPlayback(List<IPlayerCommand> playerCommands);

        /// <summary>
        /// Start the AI playback.
        /// </summary>
        /// <param name="player">Player state.</param>
        /// <param name="match">Match model state.</param>
        void StartAiPlayback(PlayerStateModel player, MatchModel match);

        /// <summary>
        /// Cancels the playback.
        /// </summary>
        void CancelPlayback ();
    }
}
