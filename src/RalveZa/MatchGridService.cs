/*
 * Converts between world positions and map tiles for a match, using the match scene view's
 * transform as the map's origin. Tile x runs along local +x and tile y along local -z, one unit
 * per tile. TileToWorld returns tile centres raised to a per-layer height, and WorldToTile clamps
 * to the map bounds. Init must run before any conversion, because it supplies the parent transform
 * and the map size.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
    public class MatchGridService : View, IMatchGridService {
		public MatchSceneView matchSceneView;
        public TileSelectionView tileSelectionView;
        public GameObject tileSelectionGameObject { get { return tileSelectionView.gameObject; } }

        public bool isInitialized { get; private set; }
        private Transform mapSceneParent;
        private MapModel mapModel;

        public MatchGridService() {
            isInitialized = false;
        }

        public void Init(MapModel map) {
            mapSceneParent = matchSceneView.transform;
            mapModel = map;

            tileSelectionView.Init();
            isInitialized = true;
        }

		//World to tile
        public Point2 WorldToTile(Vector3 worldPoint) {
            // Example: local (3.7, 0, -2.2) gives tile (3, 2). The int cast truncates toward zero,
            // so a local x of -0.5 still gives 0, and points past the edges clamp to the nearest
            // border tile.
            Vector3 point = mapSceneParent.InverseTransformPoint(worldPoint);
            var tileX = Mathf.Clamp((int)point.x, 0, mapModel.width - 1);
            var tileY = Mathf.Clamp((int)(-point.z), 0, mapModel.height - 1);
            return new Point2(tileX, tileY);
        }

		//Tile to world
		public Vector3 TileToWorld (Point2 point){
			return TileToWorld (point.x, point.y, MatchGridLayer.Default);
		}
		public Vector3 TileToWorld (Point2 point, UnitMovementType movementTypeFlag) {
			return TileToWorld (point.x, point.y, movementTypeFlag);
		}
		public Vector3 TileToWorld (Point2 point, MatchGridLayer layer){
			return TileToWorld (point.x, point.y, layer);
		}
		public Vector3 TileToWorld (float x, float y){
			return TileToWorld (x, y, MatchGridLayer.Default);
		}
		//Adds a offset for layer height per given UnitMovementType for world position
		public Vector3 TileToWorld (float x, float y, UnitMovementType movementTypeFlag){
			MatchGridLayer layer = MatchGridLayer.Default;

			// Ground is checked first, so a flag holding both Ground and Sea uses the ground
			// layer; a flag holding neither uses Default.
			if((movementTypeFlag & UnitMovementType.Ground) == UnitMovementType.Ground) {
				layer = MatchGridLayer.GroundUnit;
			} else if ((movementTypeFlag & UnitMovementType.Sea) == UnitMovementType.Sea) {
				layer = MatchGridLayer.SeaUnits;
			}
			return TileToWorld (x, y, layer);
		}
		public Vector3 TileToWorld(float x, float y, MatchGridLayer layer) {
			// The 0.5 offsets centre the point in its tile: tile (3, 2) on the GroundUnit layer
			// becomes local (3.5, 0.01, -2.5) before being transformed to world space.
			Vector3 point = new Vector3(x + 0.5f, 0, -y - 0.5f);
			point.y = GetLayerHeight (layer);

			return mapSceneParent.TransformPoint(point);
		}

		//Helper function to get correct height offset based on given enum
		private float GetLayerHeight(MatchGridLayer layer) {
			switch (layer) {
				case MatchGridLayer.GroundUnit: {
					return 0.01f;
				}
				case MatchGridLayer.Loot: {
					return 0.2f;
				}
				case MatchGridLayer.Path: {
					return 0.13f;
				}
				case MatchGridLayer.SeaUnits: {
					// Sea units sit below the tile plane; every other layer sits at or above it.
					return -0.15f;
				}
				default:
				{
					return 0;
				}
			}
		}

        //Tile to vec3
        public Vector3 TileToVec3(Point2 p) {
            // Returns the tile's corner in map-local coordinates, with no centring, height or
            // transform applied.
            return new Vector3(p.x, 0, -p.y);
        }
        public Vector3 TileToVec3(float x, float y) {
            return new Vector3(x, 0, -y);
        }

        // Returns true if the provided point is inside the playable area
        public bool IsInPlayableArea(Vector3 worldPos) {
            // Unlike WorldToTile, this does not clamp, so it tells whether a point lies inside the
            // width-by-height tile area.
            Vector3 point = mapSceneParent.InverseTransformPoint(worldPos);
            return (point.x >= 0 && point.x < mapModel.width && (-point.z) >= 0 && -point.z < mapModel.height);
        }
    }
}
