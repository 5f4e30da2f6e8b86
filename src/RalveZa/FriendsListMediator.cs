/*
 * At registration, takes the friends list data source from the same game object and runs injection
 * on it before the view uses it.
 */
using UnityEngine;
using strange.extensions.injector.api;

namespace RalveZa
{
	public class FriendsListMediator : ListenerMediator
	{
		[Inject]
		public FriendsListView view { get; set; }

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			view.listViewDataSource = GetComponent<RalveZa.FriendsListViewDataSource>();
			injectionBinder.injector.Inject(view.listViewDataSource);
		}
	}

}
