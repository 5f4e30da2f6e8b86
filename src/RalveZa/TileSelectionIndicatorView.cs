/*
 * Shows an animated indicator on the tile the local player selects or drags onto, and passes other
 * tap signals to the tile highlights view as extra highlights. Init hides the object and
 * subscribes to four signals, and OnDestroy unsubscribes from them. A null tile or disabled
 * selection hides the indicator, firing its reset trigger first.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class TileSelectionIndicatorView : View
	{
		private Animator animator;
		public GameObject        glowingBox;

		[Inject]
		public ICurrentMatchService matchService { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set; }

		[Inject]
		public EntitySelectionDisabled selectionDisabled { get; set; }

		[Inject]
		public PlayerSelectedTileSignal tileSelectedSignal { get; set; }

		[Inject]
		public EnemyPlayerSelectedTileSignal enemyPlayerSelectedTileSignal { get; set; }

		[Inject]
		public PlayerDraggedOntoTileSignal tileDraggedOntoSignal { get; set; }

		[Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
		public TileHighlightsView tileHighlightsView { get; set; }

		protected override void Awake()
		{
			base.Awake();

			animator = GetComponent<Animator>();
		}
			
		public void Init()
		{
			gameObject.SetActive(false);
			
			tileSelectedSignal.AddListener(OnTileSelected);
			enemyPlayerSelectedTileSignal.AddListener(OnEnemyTileSelected);
			tileDraggedOntoSignal.AddListener(OnTileSelected);
			selectionDisabled.AddListener(OnSelectionDisabled);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (tileSelectedSignal != null)
			{
				tileSelectedSignal.RemoveListener(OnTileSelected);
			}
			if (enemyPlayerSelectedTileSignal != null)
			{
				enemyPlayerSelectedTileSignal.RemoveListener(OnEnemyTileSelected);
			}
			if (tileDraggedOntoSignal != null)
			{
				tileDraggedOntoSignal.RemoveListener(OnTileSelected);
			}

			if (selectionDisabled != null)
			{
				selectionDisabled.RemoveListener(OnSelectionDisabled);
			}
		}

		/// <summary>
		/// Hides first, so a visible indicator gets its reset trigger; Rebind and the show trigger
		/// then restart the appearance even when the indicator moves straight from one tile to
		/// another.
		/// </summary>
		private void OnTileSelected(TileModel tile)
		{
			HideSelection();
			
			if (tile == null)
			{
				return;
			}

			gameObject.transform.position = gridService.TileToWorld(tile.position);

			gameObject.SetActive(true);
			animator.Rebind();
			animator.SetTrigger("show");
		}

		/// <summary>
		/// The isLocalPlayer flag picks LocalPlayerTap or EnemyTap, and a null tile clears that
		/// type's extra highlight instead of setting it.
		/// </summary>
		private void OnEnemyTileSelected(TileModel tile, bool isLocalPlayer)
		{
			var highlightType = isLocalPlayer ? TileHighlightType.LocalPlayerTap : TileHighlightType.EnemyTap;
			
			if (tile != null)
			{
				tileHighlightsView.SetExtraHighlight(highlightType, tile.position);
			}
			else
			{
				tileHighlightsView.ClearExtraHighlight(highlightType);
			}
		}

		private void OnSelectionDisabled()
		{
			HideSelection();
		}
		
		/// <summary>
		/// Returns early when already inactive, so reset fires only on a visible indicator.
		/// </summary>
		private void HideSelection()
		{
			if (gameObject.activeSelf == false)
			{
				return;
			}

			animator.SetTrigger("reset");
			gameObject.SetActive(false);
		}
	}
}
