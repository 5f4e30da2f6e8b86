/*
 * Shows one campaign section's node collection and keeps it as current, so refreshing and
 * disabling act on that section. ShowCampaignSection uses the tuple's own collection, or else the
 * one registered under the same id in the main collection, and does nothing if neither exists.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CampaignView : View
	{
		public CampaignNodeCollectionView collectionView;

		private CampaignNodeCollectionView currentCollectionView;

		public void ShowCampaignSection(CampaignNodeTuple tuple)
		{
			GameObject collection = tuple.nodeCollection;
			if (collection == null)
			{
				foreach (CampaignNodeTuple sectionTuple in collectionView.campaignNodeCollection)
				{
					if (sectionTuple.id == tuple.id)
					{
						collection = sectionTuple.nodeCollection;
						break;
					}
				}
			}
			if (collection == null)
			{
				return;
			}
			currentCollectionView = collection.GetComponent<CampaignNodeCollectionView>();
			currentCollectionView.Show(); 
		}

		public void RefreshNodeCollection()
		{
			// currentCollectionView is set only once ShowCampaignSection has found a collection.
			currentCollectionView.RefreshNodeStates();
		}

		public void OnDisable()
		{
			if (currentCollectionView != null)
			{				
				currentCollectionView.Hide();
			}
		}

		public void HideAllGeometryPresentables()
		{
			collectionView.HideAllGeometryPresentables();
		}
	}
}
