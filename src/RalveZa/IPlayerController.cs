using RalveZa.BattleCore;

namespace RalveZa
{
    /// <summary>
    /// This component will be attached to all PlayerStates when entering the game.
    /// If the player is the local UI, then it will handle TileCoordinateAction listening
    /// and all other user input signals according to the IPlayerControllerHelper calls.
    /// </summary>
    public interface IPlayerController
    {
        /// <summary>
        /// Binds the controller to a player in a match.
        /// </summary>
        void Start(MatchModel match, PlayerStateModel player);
        /// <summary>
        /// Detaches from the player.
        /// </summary>
        void Stop ();
    }
}
