/*
 * At registration, takes the battle list's data source from the same game object and runs
 * injection on it before the view uses it.
 */
using UnityEngine;
using strange.extensions.injector.api;

namespace RalveZa
{
	public class BattleListMediator : ListenerMediator
	{
		[Inject]
		public BattleListView view { get; set; }

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			view.listViewDataSource = GetComponent<RalveZa.BattlesListViewDataSource>();
			injectionBinder.injector.Inject(view.listViewDataSource);
		}
	}
}
