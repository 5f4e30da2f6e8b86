using System;

namespace RalveZa{

    /// <summary>
    /// Generic object that will be created and registered with the PlayerActionModel
    /// as per what other tiles are around the passed-in tile.
    /// </summary>
    public interface IMatchAction : IComparable
    {
        /// <summary>
        /// An identifier to help track the priority of combat actions.
        /// </summary>
        /// <value>The type of the action.</value>
        MatchActionIdentifier actionIdentifier { get; }

        /// <summary>
        /// The action to be displayed onscreen.
        /// </summary>
        /// <value>The action text to display.</value>
        string actionText { get; }


        /// <summary>
        /// This is needed by the PlayerActionModel to know the order of precedence in displaying text and styling
        /// around a Tile. Needed for Weapon placement and Capture logic of Tiles.
        /// </summary>
        /// <value>The priority.</value>
        int priority { get; }
    }
}
