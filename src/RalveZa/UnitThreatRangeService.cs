/*
 * Shows a unit's threat range by spawning one marker object for each attackable tile under
 * visualsContainer, and removes it again. ShowThreatRange always clears the previous markers
 * before drawing. HideRange only clears. Clearing also hides tile highlights at the positions of
 * the last stored attack tiles, so those tiles must stay stored until cleanup runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class UnitThreatRangeService : MonoBehaviour, IUnitThreatRangeService
	{
		[Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
		public TileHighlightsView tileHighlightsView { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set;}

		[Inject]
		public ICurrentMatchService currentMatchService {get;set;}

		public Transform visualsContainer;
		public GameObject attackableNonVisiblePrefab;
		public GameObject nonVisiblePrefab;

		private TileModelCollection attackTiles;
		private List<GameObject> nonVisibleTiles;
		private List<GameObject> attackableNonVisibleTiles;

		public float viewUnit = 1.0f;

		/// <summary>
		/// Starts with empty collections so that HideRange, or the first ShowThreatRange, can
		/// iterate them before anything has been drawn.
		/// </summary>
		public UnitThreatRangeService()
		{
			attackTiles = new TileModelCollection();
			nonVisibleTiles = new List<GameObject>();
			attackableNonVisibleTiles = new List<GameObject>();
		}

		public void ShowThreatRange(UnitRange range)
		{
			// Must run before the lists are replaced below; otherwise the old markers would lose
			// their only references and stay in the scene.
			CleanUpRangeTiles();

			nonVisibleTiles = new List<GameObject>();
			attackableNonVisibleTiles = new List<GameObject>();

			GridModel grid = currentMatchService.currentMatch.map.grid;

			attackTiles = new TileModelCollection(range.attackableTiles);

			// Visits every cell of the grid and tests membership, so the work is gridWidth ×
			// gridHeight lookups whatever the range size.
			for(int i =0; i < grid.gridWidth; i++)
			{
				for(int j = 0; j < grid.gridHeight; j++)
				{
					TileModel tile = grid.GetTileAt(i, j);

					if(attackTiles.ContainsTile(tile))
					{
						Vector3 newPos = gridService.TileToWorld(tile.position);
						// The height is overridden to a fixed value, so markers sit at the same y
						// whatever TileToWorld returned.
						newPos.y = 0.0477f;

						GameObject go = (GameObject)Instantiate(attackableNonVisiblePrefab, newPos , Quaternion.identity);
						attackableNonVisibleTiles.Add(go);
						go.transform.parent = visualsContainer;
					}
				}
			} 
		}

		public void HideRange()
		{
			CleanUpRangeTiles();
		}

		private void CleanUpRangeTiles()
		{
			// Highlights are hidden at each stored attack tile, so this loop has to come before
			// attackTiles.Clear().
			foreach(TileModel tile in attackTiles)
			{
				tileHighlightsView.HideHighlight(tile.position, false);
			}
			attackTiles.Clear();

			foreach(GameObject go in nonVisibleTiles)
			{
				DestroyObject(go);
			}
			nonVisibleTiles.Clear();

			foreach(GameObject goo in attackableNonVisibleTiles)
			{
				DestroyObject(goo);
			}
			attackableNonVisibleTiles.Clear();
		}
	}
}
