using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// The colour sets of the rarities, from the rarity library bundle. It loads once the bundles
	/// are ready, and again when their manifest is reloaded.
	/// </summary>
	public class RarityColorService : IRarityColorService
	{
		private readonly Dictionary<string, RarityVO> rarities = new Dictionary<string, RarityVO>();
		private bool loadCompleted;

		[Inject] public IBundleService bundleService { get; set; }
		[Inject] public BundleServiceReadySignal bundleServiceReadySignal { get; set; }
		[Inject] public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

		[PostConstruct]
		public void PostConstruct()
		{
			if (bundleService.isReady)
			{
				LoadDataFromBundle();
			}
			else
			{
				bundleServiceReadySignal.AddListener(LoadDataFromBundle);
			}
			bundleManifestReloadedSignal.AddListener(LoadDataFromBundle);
		}

		private void LoadDataFromBundle()
		{
			bundleService.LoadBundle<RarityLibraryBundle>("rarity_library", false, OnRarityLibraryBundleLoaded);
		}

		private void OnRarityLibraryBundleLoaded(string name, RarityLibraryBundle bundle)
		{
			rarities.Clear();
			foreach (RarityVO rarity in bundle.rarityVOs)
			{
				rarities[rarity.rarityId] = rarity;
			}
			loadCompleted = true;
		}

		/// <summary>
		/// Null for a rarity the library does not hold.
		/// </summary>
		public RarityVO GetRarityColors(string rarity)
		{
			if (!loadCompleted)
			{
				Logger.Warn("Trying to find rarity colors but the bundle wasn't loaded yet");
			}

			RarityVO vo;
			if (!rarities.TryGetValue(rarity, out vo))
			{
				Logger.Warn("No rarity colors for rarity id: " + rarity);
			}
			return vo;
		}
	}
}
