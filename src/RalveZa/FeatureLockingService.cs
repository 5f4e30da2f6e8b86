/*
 * Tracks which features are unlocked and which unlocks have been acknowledged, using two inventory
 * items whose tag_ids lists hold feature tags. Init requests both items. When the unlock item
 * arrives, each tag that experience data lists for levels below the player's level is added
 * locally, and any new tags are sent to the server in one update. Queries compare a lock id
 * against the two tag lists to give Locked, ReadyToUnlock or Unlocked. AcknowledgeUnlock adds a
 * tag before its request and then replaces or rolls back the cached item.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class FeatureLockingService : IFeatureLockingService
	{		
		[Inject]
		public IInventoryService inventoryService { get; set; }
		[Inject]
		public INetworkService networkService { get; set; }
		[Inject]
		public IExperienceDataProvider experienceData { get; set; }
		[Inject]
		public IXPService xpService { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }
		/// <summary>
		/// Each holds the first item of its inventory category and stays null until its request
		/// succeeds; the IsUnlocked checks treat null as not set.
		/// </summary>
		ItemVO featureAcknowledgedItem;
		ItemVO featureUnlockItem;

		[PostConstruct]
		public void PostConstruct()
		{
		}

		public void Init()
		{
			RetrieveUnlocks();
		}

		public void RetrieveUnlocks()
		{
			inventoryService.RequestInventory(InventoryCategory.FEATURES, OnFeatureUnlockRetrieved);
			inventoryService.RequestInventory(InventoryCategory.FEATURE_ACKNOWLEDGEMENT, OnFeatureAcknowledgedRetrieved);
		}

		void OnFeatureUnlockRetrieved(List<ItemVO> featureUnlockItems, bool success)
		{
			if (!success || featureUnlockItems == null || featureUnlockItems.Count == 0)
			{
				Logger.Error("Feature unlock items are deprecated!");
				return;
			}

			List<string> tagsToAdd = new List<string>();
			// Only the first returned item is used.
			featureUnlockItem = featureUnlockItems.FirstOrDefault();
			// Checks levels 0 through level minus 1; for example, level 3 looks up the keys "0",
			// "1" and "2".
			for (int i = 0; i < userModel.level; ++i)
			{
				if (experienceData.ContainsKey(i.ToString()))
				{
					List<string> checkLevelTags = experienceData[i.ToString()].feature_unlock_tag;
					foreach (string tag in checkLevelTags)
					{
						// Tags already on the item are skipped, and each new tag goes into both
						// lists, so a tag listed at several levels is sent once.
						if (!featureUnlockItem.tag_ids.Contains(tag))
						{
							tagsToAdd.Add(tag);
							featureUnlockItem.tag_ids.Add(tag);
						}
					}
				}
			}

			if (tagsToAdd.Count > 0)
			{
				// Sent with no callbacks; the local item already holds the tags.
				UpdateUnlockInventory(tagsToAdd);
			}

			Logger.Log("Feature unlock item retrieved", GameLoggerLevel.FEATURE_UNLOCK);
		}

		void OnFeatureAcknowledgedRetrieved(List<ItemVO> featureAcknowledgedItems, bool success)
		{
			if (!success || featureAcknowledgedItems == null || featureAcknowledgedItems.Count == 0)
			{
				Logger.Error("Feature acknowledged item retrieval failed");
				return;
			}
			featureAcknowledgedItem = featureAcknowledgedItems[0];

			Logger.Log("Feature acknowledge item retrieved", GameLoggerLevel.FEATURE_UNLOCK);
		}

		/// <summary>
		/// Returns tags containing "feature_unit_" that are on the unlock item but not on the
		/// acknowledgement item. Both items must already be loaded.
		/// </summary>
		public List<string> UnitReadyToUnlock()
		{
			List<string> unacknowdlgedUnitUnlocks = featureAcknowledgedItem.tag_ids.Where(tag => tag.Contains("feature_unit_")).ToList();
			List<string> readyToUnlockFeatures = featureUnlockItem.tag_ids.Where(tag => tag.Contains("feature_unit_")).Except(unacknowdlgedUnitUnlocks).ToList();

			return readyToUnlockFeatures;
		}

		/// <summary>
		/// The acknowledgement check comes first: a tag on the acknowledged item gives Unlocked,
		/// one only on the unlock item gives ReadyToUnlock, and anything else gives Locked.
		/// </summary>
		public FeatureLockState FeatureLockStateForId(string lockId)
		{
			if (IsUnlockedAndAcknowledged(lockId))
			{
				return FeatureLockState.Unlocked;
			}
			else if (IsUnlocked(lockId))
			{
				return FeatureLockState.ReadyToUnlock;
			}
			return FeatureLockState.Locked;
		}

		public bool IsUnlockedAndAcknowledged(string lockId)
		{
			if (featureAcknowledgedItem == null)
			{
				return false;
			}
			return featureAcknowledgedItem.tag_ids.Contains(lockId);
		}

		public bool IsUnlocked(string lockId)
		{
			if (featureUnlockItem == null)
			{
				return false;
			}
			return featureUnlockItem.tag_ids.Contains(lockId);
		}

		public void UpdateUnlockInventory(List<string> tagsToAdd)
		{
			var unlockUpdate = new UpdateItemRequestVO(featureUnlockItem.item_id, string.Empty, null, tagsToAdd);
			networkService.ExecuteRequest<ItemResponseVO>(unlockUpdate);
		}

		public void AcknowledgeUnlock(string lockId, System.Action<bool> onComplete = null)
		{
			if (featureAcknowledgedItem == null)
			{
				onComplete?.Invoke(false);
				return;
			}
			// Added before the request so queries see it at once. On failure it is removed again,
			// and on success the cached item is replaced by the server's first item if one is
			// returned.
			featureAcknowledgedItem.tag_ids.Add(lockId);
			var acknowledgeUpdate = new UpdateItemRequestVO(featureAcknowledgedItem.item_id, string.Empty,null, new List<string>{lockId});
			acknowledgeUpdate.onSuccess = response =>
			{
				if (response.items != null && response.items.Count > 0)
				{
					featureAcknowledgedItem = response.items[0];
				}
				onComplete?.Invoke(true);
			};
			acknowledgeUpdate.onFailure = response =>
			{
				featureAcknowledgedItem.tag_ids.Remove(lockId);
				onComplete?.Invoke(false);
			};
			networkService.ExecuteRequest<ItemResponseVO>(acknowledgeUpdate);
		}
	}
}
