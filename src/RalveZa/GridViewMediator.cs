/*
 * Connects the grid-tile visibility signal to the injected GridView, so each dispatch shows or
 * hides every tile.
 */
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	public class GridViewMediator : ListenerMediator {

		[Inject]
		public GridView  view { get; set; }
		
		[Inject]
		public SetGridTileVisibilitySignal setGridTileVisibilitySignal { get; set; }
		
		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(setGridTileVisibilitySignal, view.OnSetGridTileVisibility);
		}
	}
}
