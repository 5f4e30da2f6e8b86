/*
 * Drives one shop cell. Init stores the product, builds its purchase data and trigger id, then
 * UpdateValues chooses between a plain image cell and a unit-card cell. A unit-card cell takes its
 * visuals from the entity upgrade tied to the product's first record. Card cells read the static
 * variant lists that the shop mediator fills to show how many copies remain, and are disabled when
 * the product carries the unavailable tag. The price button is refreshed on each update and on
 * demand, and the celebration particles play only if Init asked for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class ShopItemButtonView : View 
	{
		public BasicButtonWithCost button;
		public BundledImageView image;
		public LocalizedLabel descriptionLabel;
		public ParticleSystem celebrationParticles;

		public UnitCollectionButtonView unitButtonView;
		public LocalizedLabel unitsLeftLabel;
		public LocalizedLabel unitQuantityLabel;

		public EntityUpgrade currentUpgrade;

		[Inject]
		public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }
		/// <summary>
		/// Texture library actually used for images. The two-argument Init sets it before
		/// delegating; the one-argument Init falls back to the injected library only when none is
		/// set yet.
		/// </summary>
		IBundledTexturesLibrary textureLib;

		[Inject]
		public IPurchaseService purchaseService { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public IRarityColorService rarityColorService { get; set; }

		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }

		public GameObject disabledButtonBackground;

		public BasePresentableView presentable { get { return button.presentableView; } }

		public ProductEntryVO data
		{
			get;
			private set;
		}

		public PurchaseEntryData purchaseData
		{
			get;
			private set;
		}

		public Signal<bool> waitForPurchaseAnimationCompleteSignal = new Signal<bool>();

		public void Init(ProductEntryVO vo, bool runCelebration = false)
		{
			data = vo;
			purchaseData = new PurchaseEntryData(vo.id, vo.product_records, vo.price, 1);
			TriggerIDComponent buttonTrigger = button.gameObject.GetAndAddIfMissingComponent<TriggerIDComponent>();
			buttonTrigger.Init("shop_item_" + vo.id);

			if (textureLib == null)
			{
				textureLib = bundledTexturesLibrary;
			}

			// Only remembered here; RunParticleCelebration later reads it to decide whether to
			// play.
			shouldRunCelebration = runCelebration;
			UpdateValues();
		}

		public void Init(ProductEntryVO vo, IBundledTexturesLibrary bundledTexturesLibrary)
		{
			textureLib = bundledTexturesLibrary;
			Init(vo);
		}

		private bool shouldRunCelebration = false;

		public void RunParticleCelebration(float delay)
		{
			if (shouldRunCelebration)
			{
				StartCoroutine(RunParticleCelebrationCoroutine(delay));
			}
		}

		private IEnumerator RunParticleCelebrationCoroutine(float delay)
		{
			yield return new WaitForSeconds(delay);
			if (celebrationParticles != null)
			{
				celebrationParticles.Play();
			}
		}

		public void RefreshPriceAvailability()
		{
			// In-app purchases show the store's localized price string and skip the currency
			// check. Other products show their currency price, marked by whether the purchase
			// service accepts that payment.
			bool costValid = purchaseService.ValidatePayment(data.price);

			if (data.isInAppPurchase)
			{
				button.SetRealCostContent(data.localizedPrice);
				return;
			}
				
			button.SetCostContent(data.price, costValid);
		}

		private void UpdateValues()
		{
			// Products tagged shop_cards are unit-card cells: they hide the plain image and show
			// the unit button, the units-left label and the optional quantity label.
			var isUnitsShopCell = data.tag_ids.Contains("shop_cards");

			image.gameObject.SetActive(!isUnitsShopCell);

			// Unit collection cell stuff
			if (unitButtonView != null)
			{
				unitButtonView.gameObject.SetActive(isUnitsShopCell);
				unitsLeftLabel.gameObject.SetActive(isUnitsShopCell);

				if (unitQuantityLabel != null)
				{
					unitQuantityLabel.gameObject.SetActive(isUnitsShopCell);
				}
			}

			if (isUnitsShopCell)
			{
				SetupUnitData();
			}
			else
			{
                // Uses productId as the texture key when no image_url is set.
                string imageId = string.IsNullOrEmpty(data.image_url) ? data.productId : data.image_url;
                image.libraryType = BundledTextureLibraryType.Generic;
                image.SetImage(imageId, textureLib);
			}

			RefreshPriceAvailability();

			if (descriptionLabel != null)
			{
				if (!isUnitsShopCell)
				{
					descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(data.description));
					if (descriptionLabel.gameObject.activeSelf)
					{
						descriptionLabel.SetLabel(data.name);
					}
				}
				else if (currentUpgrade != null)
				{
					descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(currentUpgrade.classId));
					if (descriptionLabel.gameObject.activeSelf)
					{
						descriptionLabel.SetLabel(currentUpgrade.classId);
					}
				}
			}

			gameObject.name = "shop_item_" + data.id;
		}

		private void SetupUnitData()
		{
			if (unitButtonView == null)
			{
				return;
			}
				
			// Only the first product record is used; its id serves as the skin id for the upgrade,
			// the owned count and the quantity.
			string skinId = data.product_records[0].id;
			currentUpgrade = entityUpgradeService.GetUpgradeForSkinId(skinId);
			
			UnitCollectionButtonData buttonData = new UnitCollectionButtonData();
			buttonData.entityUpgrade = currentUpgrade;
			buttonData.upgradeAvailability = UpgradeAvailabityStatus.AVAILABLE;
			buttonData.isLocked = false;
			buttonData.isInShop = true;
			buttonData.numberOfUnitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(skinId);
			buttonData.numberOfUnitSkinsRequiredForNextUpgrade = entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(currentUpgrade.classId);
			
			if(currentUpgrade != null)
			{
				buttonData.rarityColors = rarityColorService.GetRarityColors(currentUpgrade.rarityId);
			}

			// Update the unit button view
			unitButtonView.UpdateValues(buttonData);

			// Quantity
			if (unitQuantityLabel != null)
			{
				unitQuantityLabel.SetLabel("x" + data.product_records[0].quantity);
			}

			// Update the product data using the upgrade data
			data.description = currentUpgrade.descriptionId;
			data.image_url = currentUpgrade.visualId;
			data.name = currentUpgrade.classId;

			int currUnitStock = 0;
			// The stock number is the last underscore-separated part of the id; a non-numeric tail
			// leaves it at 0.
			int.TryParse(data.id.Split('_').ToList().Last(), out currUnitStock);

			// Copies left = variant count minus (stock number - 1). For example, 5 variants and an
			// id ending in _3 give 5 - 2 = 3. The skin id must already be a key in the mediator's
			// map, or the lookup throws.
			unitsLeftLabel.SetLabel("INDIVIDUAL_CARD_UI_COPY_3", (ShopMenuMediator.shopCardVariants[currentUpgrade.skinId].Count - (currUnitStock - 1)).ToString());

			// Unavailable cards replace the count text and, when a disabled background exists,
			// also disable the button.
			if (data.tag_ids.Contains("unavailable"))
			{
				unitsLeftLabel.SetLabel("INDIVIDUAL_CARD_UI_COPY_1");

				if (disabledButtonBackground != null)
				{
					disabledButtonBackground.SetActive(true);

					button.SetButtonEnabled(false);
				}
			}
		}
	}
}
