/*
 * Shows a reward, sending gacha purchases to the card reveal instead. A purchased item counts as
 * gacha in two cases. If its template is in the product catalog, the product must carry the gacha
 * tag. If its template is not in the catalog, the template id must start with the gacha id.
 * Anything else is added to the rewards view, reusing that view when it is on top or pushing a new
 * one.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class ShowRewardScreenCommand : Command
	{
		[Inject]
		public string paramId { get; set; }

		[Inject]
		public long paramQuantity { get; set; }
		
		[Inject]
		public ItemVO purchasedItem { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IProductCatalogDataProvider productCatalogData { get; set; }

		[Inject]
		public IUIPrefabService uiPrefabService { get; set; }

		[Inject]
		public ShowGachaCardRevealSignal showGachaCardRevealSignal { get; set; }

		public override void Execute()
		{
			if (purchasedItem != null)
			{
				// A catalog product without the gacha tag falls through to the rewards view. The
				// prefix check applies only to templates that are not in the catalog.
				if (productCatalogData.ContainsKey(purchasedItem.template_id))
                {
                    ProductVO product = productCatalogData[purchasedItem.template_id];
                    if (product.tag_ids.Contains(InventoryCategory.GACHA.id))
                    {
                        showGachaCardRevealSignal.Dispatch(purchasedItem);
                        return;
                    }
                }
                else if (purchasedItem.template_id.StartsWith(InventoryCategory.GACHA.id))
                {
                    showGachaCardRevealSignal.Dispatch(purchasedItem);
                    return;
                }	
			}

			if (navigationService.IsViewOnTop(ViewId.REWARDS))
			{
				var rewardsView = uiPrefabService.GetViewById<MultipleRewardsView>(ViewId.REWARDS);
				rewardsView.rewardWindow.AddRewardProcuct(paramId, (int)paramQuantity);
			}
			else
			{
				navigationService.PushView<MultipleRewardsView>(ViewId.REWARDS)
					.Then((MultipleRewardsView view) =>
					{
						// The pushed view gets its injections from the command's injection binder
						// before it is used.
						injectionBinder.injector.Inject(view);
						view.rewardWindow.AddRewardProcuct(paramId, (int)paramQuantity);
					});
			}
		}
	}
}
