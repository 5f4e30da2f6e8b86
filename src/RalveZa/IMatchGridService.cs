using UnityEngine;

namespace RalveZa{
    /// <summary>
    /// Converts between tile coordinates and world positions; Init with a map before converting.
    /// </summary>
    public interface IMatchGridService
    {
		/// <summary>
		/// Gets the tile selection game object.
		/// </summary>
		/// <value>The tile selection game object.</value>
		GameObject tileSelectionGameObject { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
		bool isInitialized { get; }

		/// <summary>
		/// Init the specified map.
		/// </summary>
		/// <param name="map">Map.</param>
		void Init (MapModel map);

		/// <summary>
		/// Locate the Tile in Game from the given World Point.
		/// </summary>
		/// <returns>The to.</returns>
		/// <param name="worldPoint">World position. Z axis is ignored.</param>
		Point2 WorldToTile (Vector3 worldPoint);

		/// <summary>
		/// Locate the TileView from a given point in the tile grid.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="point">Point.</param>
		Vector3 TileToWorld (Point2 point);

		/// <summary>
		/// Locate the TileView from a given point and layer in the tile grid.
		/// TileView z position depends on the layer.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="point">Point.</param>
		/// <param name="layer">Layer.</param>
		Vector3 TileToWorld (Point2 point, UnitMovementType layer);

		/// <summary>
		/// Locate the TileView from a given point and layer in the tile grid.
		/// TileView z position depends on the layer.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="point">Tile value.</param>
		/// <param name="layer">Layer.</param>
		Vector3 TileToWorld (Point2 point, MatchGridLayer layer);

		/// <summary>
		/// Locate the Tile from a given x and y value in the tile grid.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
        Vector3 TileToWorld (float x, float y);

		/// <summary>
		/// Locate the TileView from a given x and y value and layer in the tile grid.
		/// TileView z position depends on the layer.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="layer">Layer.</param>
		Vector3 TileToWorld (float x, float y, UnitMovementType layer);

		/// <summary>
		/// Locate the TileView from a given x and y value and layer in the tile grid.
		/// TileView z position depends on the layer.
		/// </summary>
		/// <returns>The to world.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="layer">Layer.</param>
		Vector3 TileToWorld (float x, float y, MatchGridLayer layer);

		/// <summary>
		/// Converts a Tile Coordinate to a Vec3 object.
		/// </summary>
		/// <returns>The W as vv3.</returns>
		/// <param name="p">Point.</param>
		Vector3 TileToVec3 (Point2 p);

		/// <summary>
		/// Converts a Tile Coordinate to a Vec3 object.
		/// </summary>
		/// <returns>The W as vv3.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		Vector3 TileToVec3(float x, float y);

		/// <summary>
		/// Determines whether a unit could exist at a given point.
		/// </summary>
		/// <returns><c>true</c> if this instance is in playable area the specified worldPos; otherwise, <c>false</c>.</returns>
		/// <param name="worldPos">World position.</param>
		bool IsInPlayableArea (Vector3 worldPos);
	}
}
