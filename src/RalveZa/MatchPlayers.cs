/*
 * Resolves the sides of a match to their player state models, working over the player list of a
 * MatchStateModel given to Init. Init must run before any property or lookup, since every role
 * reads the stored state or device user id. Roles such as remote, next, challenger and loser are
 * each the opponent of another role, and opponents are found by position among the first two
 * entries of the player list. SetupLocalPlayer then fixes which side is local and marks the teams,
 * and remotePlayer resolves only after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
public class MatchPlayers : IMatchPlayers
{
    public PlayerStateModel localPlayer { get; set;}

    /// <summary>
    /// Stays null until localPlayer is set, because GetOpponent returns null for a null player.
    /// </summary>
    public PlayerStateModel remotePlayer { get { return GetOpponent(localPlayer); } }

    // Who's the ActionTurn, i.e. who needs to act?
    public PlayerStateModel currentPlayer { get { return matchState.currentPlayerState; } }

    /// <summary>
    /// Re-derived on each read from the match state's current player, so it changes as soon as the
    /// turn passes.
    /// </summary>
    public PlayerStateModel nextPlayer { get { return GetOpponent(currentPlayer); } }

    // Who created this match?
    public PlayerStateModel creatorPlayer { get { return GetPlayer (0); } }

    // Who accepted the challenge?
    public PlayerStateModel challengerPlayer { get { return GetOpponent (creatorPlayer); } }

    // Just in case the match has a winner. winnerId will not be set yet if the match is in-process
    public PlayerStateModel winnerPlayer { get { return GetPlayer (matchState.match.winnerId); } }

    // Who's the loser?
    public PlayerStateModel loserPlayer { get { return GetOpponent (winnerPlayer); } }

    /// <summary>
    /// userId comes from Init; an empty id, or one that matches neither of the first two players,
    /// gives null, and nonUserPlayer is then null too.
    /// </summary>
    public PlayerStateModel userPlayer { get { return GetPlayer(userId); } }

    public PlayerStateModel nonUserPlayer { get { return GetOpponent(userPlayer); } }

    private MatchStateModel matchState;
    private string userId;

    public void Init(MatchStateModel state, string deviceUserId)
    {
        matchState = state;
        userId = deviceUserId;
    }

    public void SetupLocalPlayer(MatchType matchType)
    {
        if(matchType == MatchType.PNP)
        {
            // In pass-and-play both sides share the device, so the local side is whoever must act
            // at this moment.
            localPlayer = currentPlayer;
        }
        else if(matchType == MatchType.PVP || 
                matchType == MatchType.PVE ||
                matchType == MatchType.CPU)
        {
            localPlayer = userPlayer;
        }
        else
        {
            // Unknown match types are logged and then fall back to the pass-and-play choice.
            Logger.Error("We do not support matches of type '" + matchType.name + "'");
            localPlayer = currentPlayer;
        }

        // The local side is always the ally and its opponent the enemy, whatever the match type.
        localPlayer.team = PlayerTeam.Ally;
        GetOpponent(localPlayer).team = PlayerTeam.Enemy;
    }

    public PlayerStateModel GetPlayer(PlayerType playerType)
    {
        switch (playerType)
        {
            case PlayerType.Local:
                return localPlayer;

            case PlayerType.Remote:
                return remotePlayer;

            case PlayerType.Current:
                return currentPlayer;

            case PlayerType.NextPlayer:
                return nextPlayer;

            case PlayerType.Creator:
                return creatorPlayer;

            case PlayerType.Challenger:
                return challengerPlayer;

            case PlayerType.Winner:
                return winnerPlayer;

            case PlayerType.Loser:
                return loserPlayer;

            case PlayerType.UserPlayer:
                return userPlayer;

            case PlayerType.NonUserPlayer:
                return nonUserPlayer;

            default:
                return null;
        }
    }

    public PlayerStateModel GetPlayer(string id)
    {
        if(string.IsNullOrEmpty(id))
        {
            return null;
        }

        // Only the first two player states are checked, and index 0 wins if both carry the same
        // id.
        if(GetPlayer(0).id == id)
        {
            return GetPlayer(0);
        }
        else if(GetPlayer(1).id == id)
        {
            return GetPlayer(1);
        }

        return null;
    }

    public PlayerStateModel GetPlayer(int index)
    {
        // Out-of-range indexes give null rather than throwing, and the opponent and id lookups
        // rely on that.
        if (index >= matchState.playerStates.Count)
        {
            return null;
        }
        else if (index < 0)
        {
            return null;
        }

        return matchState.playerStates[index];
    }

    public PlayerStateModel GetOpponent(PlayerStateModel player)
    {
        if (player == null)
        {
            return null;
        }

        // Compared by reference, so a model not taken from this match's list gets null.
        if (player == GetPlayer(0))
        {
            return GetPlayer(1);
        }
        else if (player == GetPlayer(1))
        {
            return GetPlayer(0);
        }

        return null;
    }

    public List<PlayerStateModel> GetNeutralPlayers()
    {
        // Reads the whole list rather than just the first two entries, so any player state still
        // marked neutral is returned; the result is a new list.
        return matchState.playerStates.Where(ps => ps.team == PlayerTeam.Neutral).ToList();
    }
}
}
