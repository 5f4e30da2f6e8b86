/*
 * Builds a reward window's cells from catalog product ids, inventory items or a requested product
 * entry. Each product id becomes a RewardWindowViewData according to its catalog tags, which is
 * then handed to a cell. That cell is either the single fixed cell, which every reward overwrites
 * so only the last stays visible, or a new prefab instance added to the grid. Work that needs the
 * catalog waits in a coroutine until injection has set productCatalogData. ClearCurrentRewards
 * resets the fixed cell, the grid and the scroller before a new set is added.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// Display input for one cell: which container to show, its title, and the image or icon key.
	/// </summary>
	public class RewardWindowViewData
	{
		public RewardWindowRewardType rewardType;
		public string title;
		public string rewardItemKey;
	}

	public class RewardWindowView : View
	{
		#region Inspector
		public UIGrid rewardGrid;
		public RewardWindowCell rewardCellPrefab;
		public RewardWindowCell rewardCellFixed;
		public UIScrollView rewardScroller;
		public GameObject loadingIndicator;

		/// <summary>
		/// Title overrides applied at the end of RewardDataForProduct.
		/// </summary>
		public bool forceCountInLabel = false;
		public bool appendCountToLabel;
		public bool forceEmptyLabelIfName = false;

		#endregion

		[Inject]
		public IProductCatalogDataProvider productCatalogData {get; set;}
		
		[Inject]
		public ISuperPowersService superPowersService {get; set;}

		[Inject]
		public IBundledTexturesLibrary bundledTextureLib {get; set;}

		[Inject]
		public IProductService productService {get; set;}

		[Inject]
		public IUnitDataProvider unitData {get; set;}

		private ProductEntryVO productEntry;

		public void AddProductEntry(string id)
		{
			// The fixed cell is hidden and the loading indicator shown until OnProductReceived
			// runs.
			if(rewardCellFixed != null)
				rewardCellFixed.gameObject.SetActive(false);
			if(loadingIndicator!=null)
				loadingIndicator.SetActive(true);

			productService.RequestProductEntry(id, null, OnProductReceived);
		}

		/// <summary>
		/// A failed or empty response adds no rewards; the loading indicator is still hidden.
		/// </summary>
		void OnProductReceived(GetProductEntryResponseVO productResponse, bool success)
		{
			if(rewardCellFixed != null)
				rewardCellFixed.gameObject.SetActive(true);
			if(loadingIndicator!=null)
				loadingIndicator.SetActive(false);

			if(!success || productResponse == null || productResponse.items == null)
				return;

			// Only the first product record of each entry is shown, and productEntry ends up
			// holding the last entry.
			foreach(var item in productResponse.items)
			{
				productEntry = item;
				AddRewardProcuct(item.product_records[0].id, item.product_records[0].quantity);
			}
		}

		public ProductEntryVO GetProductEntry()
		{
			return productEntry;
		}

		public void AddRewardItem(ItemVO item)
		{
			AddRewardProcuct(item.template_id, (int)item.quantity);
		}

		public void AddRewardProcuct(string productId, int quantity)
		{
			if(productCatalogData != null)
			{
				var data = RewardDataForProduct(productId, quantity);
				AddReward(data);
			}
			else
			{
				// Deferred until injection, with the coroutine checking once per frame.
				StartCoroutine(AddWhenInjected(productId, quantity));
			}
		}

		private IEnumerator AddWhenInjected(string productId, int quantity)
		{
			while(productCatalogData == null) yield return null;

			var data = RewardDataForProduct(productId, quantity);
			AddReward(data);
		}

		public void AddReward(RewardWindowViewData data)
		{
			RewardWindowCell anyTypeCell;
			// A fixed cell is reused, so each reward replaces the one before it in that cell.
			if(rewardCellFixed != null)
			{
				anyTypeCell = rewardCellFixed;
			}
			else
			{
				GameObject go = NGUITools.AddChild(rewardGrid.gameObject, rewardCellPrefab.gameObject);
				anyTypeCell = go.GetComponent<RewardWindowCell>();
			}
			anyTypeCell.UpdateValues(data, bundledTextureLib);
			anyTypeCell.presentable.PresentView();

			if (rewardGrid != null) {
				// Asks the grid to lay out its children again on its next update, including the
				// cell just added.
				rewardGrid.repositionNow = true;
			}
		}

		public void SetRewardsToGreyScale(bool greyscale)
		{
			// Only the fixed cell is greyed; cells in the grid are left unchanged.
			if(rewardCellFixed != null)
			{
				rewardCellFixed.SetImageToGreyScale(greyscale);
			}
		}

		public void SetTrailStatusOnAllRewards(bool shootTrail)
		{
			if (rewardGrid != null) 
			{
				// Only cells already under the grid are changed; cells added later keep the
				// default of true.
				RewardWindowCell[] cells = rewardGrid.GetComponentsInChildren<RewardWindowCell>();
				foreach(RewardWindowCell cell in cells)
				{
					cell.shootsTrail = shootTrail;
				}
			}
		}

		public void ClearCurrentRewards()
		{
			if(rewardCellFixed != null)
			{
				rewardCellFixed.Clear();
			}
			if(rewardGrid != null)
			{
				// After the grid's children are removed, the scroller's position, transform and
				// panel clip offset are zeroed so the next set starts at the top.
				rewardGrid.transform.DestroyAllChildren();
				rewardGrid.repositionNow = true;
			}
			if(rewardScroller!=null)
			{
				rewardScroller.ResetPosition();
				rewardScroller.transform.localPosition = Vector3.zero;
				if(rewardScroller.panel!=null)rewardScroller.panel.clipOffset=Vector2.zero;
			}
		}

		#region RewardWindowViewData methods
		public RewardWindowViewData RewardDataForProduct(string rewardItem, int quantity)
		{
			if(productCatalogData == null)
			{
				Logger.Error("product catalog data is null");
				return null;
			}

			// Tags are tested in a fixed order and the first match decides; e.g. a product tagged
			// both superpower and unit becomes SUPERPOWER. forceEmptyLabelIfName replaces the
			// title with a single space for superpower, skin, unit and gacha rewards.
			var product = productCatalogData [rewardItem];
			RewardWindowViewData windowData = new RewardWindowViewData();
			if (product.tag_ids.Contains (InventoryCategory.SUPERPOWER.id)) {
				var superPowerComponentVO = superPowersService.GetSuperPowerComponentInfo (rewardItem);
				windowData.rewardType = RewardWindowRewardType.SUPERPOWER;
				windowData.title = superPowerComponentVO.name;
				windowData.rewardItemKey = superPowerComponentVO.icon_id;

				if(forceEmptyLabelIfName) windowData.title = " ";
			} else if (product.tag_ids.Contains (InventoryCategory.UNITSKIN.id)) {
				
				var skinVisual = unitData.skinVisualLookup[rewardItem];
				windowData.title = quantity.ToString();
				windowData.rewardItemKey = skinVisual.Value;
				windowData.rewardType = RewardWindowRewardType.UNIT;

				if(forceEmptyLabelIfName) windowData.title = " ";
			} else if (product.tag_ids.Contains (InventoryCategory.UNIT.id)) {

				windowData.title = product.name;
				windowData.rewardItemKey = rewardItem;
				windowData.rewardType = RewardWindowRewardType.UNIT;		

				if(forceEmptyLabelIfName) windowData.title = " ";
			} else if (product.tag_ids.Contains ("currency_soft") || product.tag_ids.Contains ("currency_hard")) {
				// Currency uses the quantity as its title. Soft is the default and a hard tag
				// wins, so a product tagged with both becomes CURRENCY_HARD.
				windowData.title = quantity.ToString();
				windowData.rewardType = RewardWindowRewardType.CURRENCY_SOFT;
				if(product.tag_ids.Contains ("currency_hard")) windowData.rewardType = RewardWindowRewardType.CURRENCY_HARD;
			}
			else if (product.tag_ids.Contains(InventoryCategory.CURRENCY_ACCELERATOR.id))
			{
				windowData.rewardType = RewardWindowRewardType.FEATURE;
				windowData.title = product.name;
				windowData.rewardItemKey = product.image_url;
			}
			else if (product.tag_ids.Contains(InventoryCategory.CEO_BAY.id))
			{
				windowData.rewardType = RewardWindowRewardType.CEOBAY;
				windowData.title = rewardItem;
			}
			else if(product.tag_ids.Contains(InventoryCategory.GACHA.id))
			{
				windowData.rewardType = RewardWindowRewardType.GACHA;
				windowData.title = product.name;
				windowData.rewardItemKey = product.image_url;
				if(forceEmptyLabelIfName) windowData.title = " ";
			}
			else if(product.tag_ids.Contains("corp_tier"))
			{
				windowData.rewardType = RewardWindowRewardType.CORPLEVEL;
				windowData.title = product.name;
				windowData.rewardItemKey = product.id;
			}
			else if(product.tag_ids.Contains("pvp_map_unlock"))
			{
				windowData.rewardType = RewardWindowRewardType.MAPUNLOCK;
				windowData.title = product.description;
				// E.g. product id "pvp_map_unlock_5" gives the key "map_pvp_5".
				windowData.rewardItemKey = product.id.Replace("pvp_map_unlock_","map_pvp_");
			}
			else 
			{
				// Products that match no tag keep the default reward type and a null item key, and
				// are titled with the product id.
				windowData.title = rewardItem;
			}

			// Runs after the per-type titles, so forceCountInLabel overrides all of them.
			// appendCountToLabel then localizes the current title and appends the count for
			// non-currency quantities above one: quantity 3 gives the localized title plus " x3".
			// With forceCountInLabel also set, the result is the localized "3" plus " x3".
			if(forceCountInLabel)windowData.title = quantity.ToString();
			if(appendCountToLabel && !product.tag_ids.Contains ("currency_soft") && !product.tag_ids.Contains ("currency_hard") && quantity > 1) windowData.title = Localization.Get(windowData.title)+" x"+quantity;
			return windowData;
		}
		#endregion

		#region Test
		/// <summary>
		/// Shows an image straight from the given id without UpdateValues or Clear and with no
		/// texture library, activating the cell first.
		/// </summary>
		public void AddRewardUrl(string imgUrl)
		{
			RewardWindowCell anyTypeCell;
			if(rewardCellFixed != null)
			{
				anyTypeCell = rewardCellFixed;
			}
			else
			{
				GameObject go = NGUITools.AddChild(rewardGrid.gameObject, rewardCellPrefab.gameObject);
				anyTypeCell = go.GetComponent<RewardWindowCell>();
			}
			anyTypeCell.gameObject.SetActive(true);
			anyTypeCell.featureImageView.SetImage (imgUrl, null);
			anyTypeCell.presentable.PresentView(false);
		}
		#endregion
	}
}
