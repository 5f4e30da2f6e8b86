/*
 * Holds the visual state of one tier mission button and the flags its mediator reads on click.
 * SetDone switches between the chest and done markers, SetLocked records the lock and shows its
 * marker, and the name, description and new-marker setters skip unassigned labels.
 * SetMissionReward fills the reward cell from an asynchronous product request.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class TierMissionButtonView : View
	{
		public string missionId;
		public BasicButtonView baseButton;
		public BundledImageView image;
		public GameObject chestMarker;
		public GameObject doneMarker;

		public GameObject lockedMarker;

		public GameObject newMarker;
		public LocalizedLabel missionName;
		public LocalizedLabel missionDesc;
		[System.NonSerialized]
		public bool isLocked = false;
		[System.NonSerialized]
		public bool isDone = false;
		public RewardWindowView rewards;

		public void SetDone (bool done)
		{
			isDone = done;
			if (chestMarker != null) {
				chestMarker.SetActive (!done);
			}
			if (doneMarker != null) {
				doneMarker.SetActive (done);
			}
		}

		public void SetLocked (bool locked) {
			isLocked = locked;
			lockedMarker.SetActive (locked);
		}

		public void SetEnabled(bool enabled) {
			baseButton.SetButtonEnabled(enabled);
		}

		public void SetNew (bool enabled)
		{
			if (newMarker != null) {
				newMarker.SetActive (enabled);
			}
		}

		public void SetName (string name) {
			if (missionName != null) {
				missionName.SetLabel( name );
			}
		}

		public void SetDescription (string desc) {
			if (missionDesc != null) {
				missionDesc.SetLabel(desc);
			}
		}

		/// <summary>
		/// The reward cell is filled asynchronously. A failed or empty response adds nothing, and
		/// every product record in the response is added.
		/// </summary>
		public void SetMissionReward (IProductService productService, string rewardEntryId)
		{
			productService.RequestProductEntry (rewardEntryId, null, delegate(GetProductEntryResponseVO response, bool sucess) {
				if (!sucess || response == null || response.items == null) {
					return;
				}
				foreach (ProductEntryVO item in response.items) {
					foreach (ProductRecordVO product in item.product_records) {
						rewards.AddRewardProcuct (product.id, product.quantity);
					}
				}
				rewards.rewardCellFixed.gameObject.SetActive (true);
			});
		}

	}
}
