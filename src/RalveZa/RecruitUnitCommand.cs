/*
 * Buys a skin that is not yet owned and finishes once the inventory shows it. Execute builds
 * purchase data from the skin's product entry, names itself as rewards handler and dispatches the
 * purchase signal. HandleRewards then starts a coroutine that polls each frame until the skin is
 * owned. It then dispatches the recruited and equipped signals and releases the command.
 */
using System.Collections;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class RecruitUnitCommand : Command, IRewardsHandler
	{
		public RecruitUnitCommand(){}

		[Inject]
		public string paramSkinId { get; set; }

		[Inject]
		public bool useSecondPrice { get; set; }
		
		[Inject]
		public PurchaseSignal purchaseSignal { get; set; }

		[Inject]
		public UnitRecruitedSignal unitRecruitedSignal { get; set; }

		[Inject]
		public UnitEquippedSignal unitEquippedSignal { get; set; }

		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }

		[Inject]
		public IBadgesService badgesService { get; set; }

		[Inject]
		public IPurchaseService purchaseService { get; set; }

		[Inject]
		public IOperationExecutor executor { get; set; }

		public override void Execute()
		{
			UnitInventoryItemData skinData;
			if(!unitInventoryService.skinDataLookup.TryGetValue(paramSkinId, out skinData))
			{
				Logger.Error($"Failed to get skin data for skinId: {paramSkinId}");
				return;
			}

			var productEntry = skinData.productEntryVO;
			// A skin without a product entry is treated as owned; both early returns come before
			// Retain, so the command ends immediately.
			if(productEntry == null)
			{
				Logger.Error($"Trying to recruit a unit with skin id that is already owned: {paramSkinId}");
				return;
			}
			
			Retain();
			
			var purchaseData = new PurchaseEntryData();
			// With multiple prices, useSecondPrice picks index 1 of the split prices, otherwise
			// index 0.
			if (purchaseService.HasMultiplePrices(productEntry.price))
			{
				var splitPrices = purchaseService.SplitPrices(productEntry.price);
				purchaseData.price = useSecondPrice ? splitPrices[1] : splitPrices[0];
			}
			else
			{
				purchaseData.price = productEntry.price;
			}
			purchaseData.productRecords = productEntry.product_records;
			purchaseData.shopEntryId = productEntry.id;
			purchaseData.quantity = 1;
			purchaseData.rewardsHandler = this;
			purchaseSignal.Dispatch(purchaseData);
		}

		public void HandleRewards(string skinId, long itemQuantity)
		{
			// An empty skin id ends the command without any signals or badge update.
			if (string.IsNullOrEmpty(skinId))
			{
				Release();
				return;
			}

			executor.Execute(WaitForUnitInventoryToUpdateAndFinish(skinId));
			badgesService.UpdateKnownBadges();
		}

		public IEnumerator WaitForUnitInventoryToUpdateAndFinish(string skinId)
		{
			// Polls once per frame with no limit; the command stays retained until the skin
			// becomes owned.
			while(!unitInventoryService.IsSkinOwned(skinId)) {
				yield return null;
			}
			unitRecruitedSignal.Dispatch(skinId);
			unitEquippedSignal.Dispatch(skinId, true);
			Release();
		}
	}
}
