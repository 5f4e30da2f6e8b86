/*
 * Sets up a world map sector node: it stores the id, labels the node if a label exists, and shows
 * the completed and locked markers when flagged. A locked node also has its button collider
 * disabled. False flags switch nothing off.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CampaignWorldMapNodeView : View
	{
		public BasicButtonView buttonView;
		public LocalizedLabel nameLabel;

		public GameObject completedGo;
		public GameObject lockedGo;

		public void Init(string sectorId, string name, bool completed, bool locked)
		{
			this.sectorId = sectorId;

			if(nameLabel != null)
			{
				nameLabel.SetLabel(name);
			}

			if(completed)
			{
				completedGo.SetActive(true);
			}

			if(locked)
			{
				lockedGo.SetActive(true);
				buttonView.GetComponent<Collider>().enabled = false;
			}
		}

		public string sectorId;
	}
}
