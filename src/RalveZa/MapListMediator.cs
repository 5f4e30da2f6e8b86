/*
 * Mediator for the map list that only runs the base registration; the data source is set by
 * MapListView.Init.
 */
using UnityEngine;
using strange.extensions.injector.api;

namespace RalveZa
{
	public class MapListMediator : ListenerMediator
	{
		[Inject]
		public MapListView view { get; set; }

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
		}
	}
}
