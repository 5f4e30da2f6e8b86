using UnityEngine;
using RalveZa;

namespace RalveZa
{
    /// <summary>
    /// This interface defines the methods needed by the LocalPlayerController
    /// </summary>
    public interface IPlayerControllerHelperService
    {
        /// <summary>
        /// Clears helper state between uses.
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Queues a visual sync message.
        /// </summary>
        void AddVisualSyncMessage(BattleNetworkMessage visualMessage);
        /// <summary>
        /// Drops queued visual sync messages.
        /// </summary>
        void ClearVisaulSyncMessageQueue();

        /// <summary>
        /// Shows selection of an enemy tile.
        /// </summary>
        void EnemyTileSelected(TileModel selectedTile);
        /// <summary>
        /// Clears the enemy tile selection.
        /// </summary>
        void EnemyTileUnSelected();

        /// <summary>
        /// Opens the building on the tile.
        /// </summary>
        void OpenBuilding(TileModel selectedTile);
        /// <summary>
        /// Closes the open building.
        /// </summary>
        void CloseBuilding();
    }
}
