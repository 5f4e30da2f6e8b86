/*
 * Shows the shop and moves it to the injected start position. If the shop is already on the
 * navigation stack, it pops back to it, presents it and moves it at once. Otherwise it resets to
 * the main view with the shop pushed, and moves the top view once that push completes.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class ShowShopCommand : Command
	{
		private ShopStartPosition startPos;

		public ShowShopCommand() { }

		[Inject]
		public ShopStartPosition shopStartPosition { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		public override void Execute()
		{
			// Copied into a field so the deferred callback uses the position read at execute time.
			startPos = shopStartPosition;
			if (navigationService.IsViewOnStack(ViewId.SHOP))
			{
				var navigationInfo = new UINavigationInfo(UINavigationOperationType.POPTO, ViewId.SHOP, true);
				navigationService.PerformNavigationOperation<ShopMenuView>(navigationInfo);
				UIPrefabDataBase.ViewByViewId(ViewId.SHOP).presentable.PresentView(true, null, false);
				UIPrefabDataBase.ViewByViewId(ViewId.SHOP).presentable.GetComponent<ShopMenuView>().MoveToPosition(startPos);
			}
			else
			{
				navigationService.PopToMainAndPushView(ViewId.SHOP).Then(() => {
					if (navigationService != null)
					{
						// Assumes the shop is the top view when the push completes; GetComponent
						// returns null if it is not.
						BasePresentableView topView = navigationService.GetTopViewMeta().presentable;
						ShopMenuView shopMenuView = topView.GetComponent<ShopMenuView>();
						shopMenuView.MoveToPosition(startPos);
					}
				});
			}
		}
	}
}
