using UnityEngine;
using RalveZa;

namespace RalveZa
{
    /// <summary>
    /// Team colors for players, HUD and views.
    /// </summary>
    public interface IPlayerColorService 
    {
        /// <summary>
        /// Color for neutral players.
        /// </summary>
        Color neutralColor { get; }
        /// <summary>
        /// Swatches offered to the user.
        /// </summary>
        ColorSwatch[] swatchOptions { get; }
        /// <summary>
        /// Color options offered to the user.
        /// </summary>
        Color[] colorOptions { get; }

        /// <summary>
        /// Loads the color settings.
        /// </summary>
        void Init ();

        /// <summary>
        /// Persists the color settings.
        /// </summary>
        void SaveColorSettings();

        /// <summary>
        /// Get the color of the local user.
        /// </summary>
        /// <returns>The local user color.</returns>
        Color GetLocalUserColor();

        /// <summary>
        /// Get the color that should be reserved for that player in this match.
        /// </summary>
        /// <returns>The match player color.</returns>
        /// <param name="match">Match.</param>
        /// <param name="player">Player.</param>
        Color GetMatchPlayerColor (MatchModel match, PlayerStateModel player);

        /// <summary>
        /// Get the actual color that the player wans to show as their team color.
        /// This usually revolves around some type of hue calculation of their selected team color.
        /// Use when you need to color a bar.
        /// </summary>
        /// <returns>The bar color.</returns>
        /// <param name="match">Match.</param>
        /// <param name="player">Player.</param>
        Color GetHealthBarPlayerColor(MatchModel match, PlayerStateModel player);

        /// <summary>
        /// Pass in a view component to set to the player color.
        /// </summary>
        /// <param name="viewGO">View.</param>
        /// <param name="teamColor">Team color.</param>
        void SetViewColor(GameObject viewGO, Color teamColor);
    }
}
