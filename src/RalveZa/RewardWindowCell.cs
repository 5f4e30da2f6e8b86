/*
 * Renders one reward cell. Clear hides every container and clears the images, then UpdateValues
 * picks one container by reward type and fills its image. For hard or soft currency it also stores
 * the currency type and the trail source object. When the cell is later disabled, those two stored
 * values decide whether a currency trail is played from the cell, using the panel found above it.
 * Greyscale applies to the unit, map and feature images only.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	public class RewardWindowCell : View
	{
		public LocalizedLabel infoLabel;
		public BasePresentableView presentable;
		[Header("Unit")]
		public UIWidget unitInfoContainer;
		public BundledImageView unitImageView;
		[Header("Hard Currency")]
		public UIWidget hardCurrencyContainer;
		public GameObject hardCurrencyTrailSource;
		[Header("Soft Currency")]
		public UIWidget softCurrencyContainer;
		public GameObject softCurrencyTrailSource;
		[Header("Feature")]
		public UIWidget featureInfoContainer;
		public BundledImageView featureImageView;
		[Header("Map")]
		public UIWidget mapInfoContainer;
		public BundledImageView mapImageView;

		[Inject]
		public ITravelTrailsService trailsService {get; set;}

		/// <summary>
		/// Set only by the currency cases of UpdateValues and read by OnDisable.
		/// </summary>
		private GameObject trailSource;
		private CurrencyType currencyType;
		private UIPanel containingPanel;
		/// <summary>
		/// Lets the owning window turn off the trail that is played on disable.
		/// </summary>
		public bool shootsTrail = true;

		public void Clear()
		{
			unitInfoContainer.gameObject.SetActive(false);
			hardCurrencyContainer.gameObject.SetActive(false);
			softCurrencyContainer.gameObject.SetActive(false);
			featureInfoContainer.gameObject.SetActive(false);
			mapInfoContainer.gameObject.SetActive(false);

			unitImageView.ClearImage();
			featureImageView.ClearImage();
			mapImageView.ClearImage();
		}

		public GameObject GetTrailScource()
		{
			return trailSource;
		}

		public CurrencyType GetCurrencyType()
		{
			return currencyType;
		}

		public void UpdateValues(RewardWindowViewData data, IBundledTexturesLibrary bundledTextureLib)
		{
			Clear();

			// Looked up once and kept, then passed to every trail this cell plays.
			if(containingPanel == null)
			{
				containingPanel = GetComponentInParent<UIPanel>();
			}

			infoLabel.SetLabel(data.title.ToUpper());

			bool transferPopup = false;
			// Keys starting with "feature_unit_" or "building_" are treated as a transfer popup
			// and forced to UNIT, overriding the caller's type; this changes the passed data
			// object itself.
			if(data.rewardItemKey != null)
			{
				if(data.rewardItemKey.StartsWith("feature_unit_") || data.rewardItemKey.StartsWith("building_"))
				{
					transferPopup = true;
					data.rewardType = RewardWindowRewardType.UNIT;
				}
			}

			switch(data.rewardType)
			{
				case RewardWindowRewardType.UNIT:
					// Unit keys that are not transfers only lose the "unit_skin_" prefix, e.g.
					// "unit_skin_abc" becomes "abc".
					var imageId = data.rewardItemKey.Replace("unit_skin_", string.Empty);
					if(transferPopup)
					{
						// Transfer keys are checked in this order. A key containing "senso" gives
						// the key minus "feature_unit_" plus "_mech". "building_hq" gives
						// "sensogateHQ", and "building_generator" gives "extractor". Anything else
						// gives the key minus "feature_unit_" plus "_military", e.g.
						// "feature_unit_abc" becomes "abc_military" and "building_x" becomes
						// "building_x_military".
						if(data.rewardItemKey.Contains("senso"))
						{
							imageId = data.rewardItemKey.Replace("feature_unit_", string.Empty) + "_mech";
						}
						else if(data.rewardItemKey.Contains("building_hq"))
						{
							imageId = "sensogateHQ";
						}
						else if(data.rewardItemKey.Contains("building_generator"))
						{
							imageId = "extractor";
						}

						else imageId = data.rewardItemKey.Replace("feature_unit_", string.Empty) + "_military";
					}
					unitInfoContainer.gameObject.SetActive(true);
					unitImageView.SetImage (imageId, bundledTextureLib);
					break;
				case RewardWindowRewardType.CURRENCY_HARD:
					hardCurrencyContainer.gameObject.SetActive(true);
					currencyType = CurrencyType.CURRENCY_HARD;
					trailSource = hardCurrencyTrailSource;
					break;
				case RewardWindowRewardType.CURRENCY_SOFT:
					softCurrencyContainer.gameObject.SetActive(true);
					currencyType = CurrencyType.CURRENCY_SOFT;
					trailSource = softCurrencyTrailSource;
					break;
				case RewardWindowRewardType.FEATURE:
					featureInfoContainer.gameObject.SetActive(true);
					if(!transferPopup)
					{
						featureImageView.libraryType = BundledTextureLibraryType.Generic;
					}
					featureImageView.SetImage (data.rewardItemKey, bundledTextureLib);
					break;
				case RewardWindowRewardType.CORPLEVEL:
					featureInfoContainer.gameObject.SetActive(true);
					featureImageView.libraryType = BundledTextureLibraryType.Generic;
					featureImageView.SetImage (data.rewardItemKey, bundledTextureLib);
					break;
				case RewardWindowRewardType.MAPUNLOCK:
					mapInfoContainer.gameObject.SetActive(true);
					mapImageView.SetImage (data.rewardItemKey, bundledTextureLib);
					break;
				case RewardWindowRewardType.SUPERPOWER:
					featureInfoContainer.gameObject.SetActive(true);
					featureImageView.libraryType = BundledTextureLibraryType.Generic;
					featureImageView.SetImage (data.rewardItemKey, bundledTextureLib);
					break;
				case RewardWindowRewardType.GACHA:
					featureInfoContainer.gameObject.SetActive(true);
					featureImageView.libraryType = BundledTextureLibraryType.Generic;
					featureImageView.SetImage (data.rewardItemKey, bundledTextureLib);
					// The icon is tinted from the title, not from the item key.
					GachaConstants.ColorIconById(data.title, featureImageView.image);
					break;
				// Types with no case, such as CEOBAY from RewardWindowView, only log an error and
				// leave every container hidden after Clear.
				default:
					Logger.Error("Unsupported reward type: " + data.rewardType);
					break;
			}
		}


		public void SetImageToGreyScale(bool greyscale = true)
		{
			unitImageView.SetImageToGreyScale(greyscale);
			mapImageView.SetImageToGreyScale(greyscale);
			featureImageView.SetImageToGreyScale(greyscale);
		}

		public void OnDisable()
		{
			// No trail is played without an injected service, without a stored currency trail
			// source, or when shootsTrail is off.
			if(trailsService == null || trailSource == null || !shootsTrail) return;

			if(currencyType == CurrencyType.CURRENCY_HARD)
			{
				trailsService.PlayProfileTrail(trailSource, TrailType.HardCurrency, null, null, true, null, containingPanel);
			}
			else if(currencyType == CurrencyType.CURRENCY_SOFT)
			{
				trailsService.PlayProfileTrail(trailSource, TrailType.SoftCurrency, null, null, true, null, containingPanel);
			}
		}
	}
}
