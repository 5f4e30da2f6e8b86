using System.Collections.Generic;

namespace RalveZa{

	/// <summary>
	/// Role lookups over the match's players; Init must run before the properties are read.
	/// </summary>
	public interface IMatchPlayers
	{
		/// <summary>
		/// Gets or sets the local player.
		/// </summary>
		/// <value>The local player.</value>
		PlayerStateModel localPlayer { get; set; }
		
		/// <summary>
		/// Gets the remote player.
		/// </summary>
		/// <value>The remote player.</value>
		PlayerStateModel remotePlayer { get; }

		/// <summary>
		/// Gets the current player.
		/// </summary>
		/// <value>The current player.</value>
		PlayerStateModel currentPlayer { get; }

		/// <summary>
		/// Gets the next player.
		/// </summary>
		/// <value>The next player.</value>
		PlayerStateModel nextPlayer { get; }

		/// <summary>
		/// Gets the player that created the match.
		/// </summary>
		/// <value>The creator player.</value>
		PlayerStateModel creatorPlayer { get; }

		/// <summary>
		/// Gets the player that did not create the match.
		/// </summary>
		/// <value>The challenger player.</value>
		PlayerStateModel challengerPlayer { get; }

		/// <summary>
		/// Gets the player marked as winner in match status  (Note: used for network traffic - consider using IsVictorious patterns instead).
		/// </summary>
		/// <value>The winner player.</value>
		PlayerStateModel winnerPlayer { get; }

		
		/// <summary>
		/// Gets the player marked as loser in match status (Note: used for network traffic - consider using IsVictorious patterns instead).
		/// </summary>
		/// <value>The loser player.</value>
		PlayerStateModel loserPlayer { get; }

        /// <summary>
        /// Gets the PlayerState for the currently logged user
        /// </summary>
        /// <value>The user player.</value>
        PlayerStateModel userPlayer { get; }


        /// <summary>
        /// Gets the player that is not the currently logged user
        /// </summary>
        /// <value>The user player.</value>
        PlayerStateModel nonUserPlayer { get; }

		/// <summary>
		/// Initialize with the PlayerStates from the match state
		/// </summary>
		/// <param name="state">State.</param>
		void Init(MatchStateModel state, string deviceUserId);

		/// <summary>
		/// Gets the player.
		/// </summary>
		/// <returns>The player.</returns>
		/// <param name="playerType">Player type.</param>
		PlayerStateModel GetPlayer (PlayerType playerType);

		/// <summary>
		/// Gets the player.
		/// </summary>
		/// <returns>The player.</returns>
		/// <param name="id">Identifier.</param>
		PlayerStateModel GetPlayer (string id);

		/// <summary>
		/// Gets the player.
		/// </summary>
		/// <returns>The player.</returns>
		/// <param name="index">Index.</param>
		PlayerStateModel GetPlayer (int index);

        /// <summary>
        /// Gets the player's opponent.
        /// </summary>
        /// <returns>The opponent.</returns>
        /// <param name="player">Player.</param>
        PlayerStateModel GetOpponent (PlayerStateModel player);

		/// <summary>
		/// Gets a list of Neutral Players if any of null.
		/// </summary>
		/// <returns>The neutral players.</returns>
		List<PlayerStateModel> GetNeutralPlayers();

		/// <summary>
		/// Setups the local player based on the match type.
		/// </summary>
		/// <param name="matchType">Match type.</param>
		void SetupLocalPlayer (MatchType matchType);
	}

}
