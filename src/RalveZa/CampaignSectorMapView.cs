/*
 * Holds the sector map panel's widgets and the selected node for its mediator. Init hides the play
 * button and both reward views. OnNodeSelected shows the play button for any node that is not
 * Locked and stores the node, which the mediator reads when play is clicked. The presentable is
 * looked up on first access and then cached.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CampaignSectorMapView : View
	{
		[Header("Title")]
		public BasePresentableView titlePresentable;
		public LocalizedLabel sectorTitle;
		public LocalizedLabel sectorDescription;
	
		[Header("Nodes")]
		public CampaignView campaignView;
		
		[Header("Play and Rewards")]
		public RewardView rewardSoftView;
		public RewardView rewardHardView;
		public BasicButtonView playButton;

		public CampaignMissionNodeView selectedNodeView {get; private set;}

		private BasePresentableView _presentable;
		
		public BasePresentableView presentable
		{
			get
			{	
				if(_presentable == null)
				{
					_presentable = GetComponent<BasePresentableView>();
				}
				return _presentable;
			}
		}
		
		public void Init()
		{	
			playButton.presentableView.HideView();
			rewardSoftView.gameObject.SetActive(false);
			rewardHardView.gameObject.SetActive(false);

		}
		
		public void SetTitle(string title, string description)
		{
			titlePresentable.PresentView();

			sectorTitle.SetLabel(title);
			sectorDescription.SetLabel(description);

		}

		public void OnNodeSelected(CampaignMissionNodeView nodeView)
		{
			playButton.presentableView.SetVisible(nodeView.nodeViewState != CampaignNodeViewState.Locked);
			selectedNodeView = nodeView;
		}
	}
}
