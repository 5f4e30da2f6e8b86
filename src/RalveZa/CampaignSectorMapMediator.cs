/*
 * Mediates the sector map panel. It initialises the view once config is ready, turns a play click
 * into a campaign match entry for the selected node, and hides the title when the panel hides.
 * SetSelectedNodeView looks up the node's mission, stores the selection on the view, sets the
 * title and refreshes node states. It then shows rewards for unlocked, unfinished missions or a
 * lock reason on locked nodes, and finally sets the play button label.
 */
namespace RalveZa
{
	public class CampaignSectorMapMediator : ListenerMediator
	{
		[Inject]
		public CampaignSectorMapView view { get; set; }
		
		[Inject]
		public IMessageService messageService { get; set; }
		
		[Inject]
		public IMatchService matchService {get;set;}
		
		[Inject]
		public IProductService productService {get;set;}

		[Inject]
		public ICurrentMatchService currentMatchService {get;set;}
		
		[Inject]
		public EnterCampaignMatchSignal enterCampaignMatchSignal {get;set;}
		
		[Inject]
		public IMatchSettingsFactory matchSettingsFactory { get; set; }
		
		[Inject]
		public IMissionDataProvider missionData { get; set; }
		
		[Inject]
		public ICampaignService campaignService { get; set; }

		private CampaignMissionNodeView currentlySelectedMission;

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
			view.Init();
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<BasicButtonView>(view.playButton.onClickedSignal, OnPlayClicked);
			RegisterListener(view.presentable.onHiding, OnHiding);
		}

		void OnHiding()
		{
			view.titlePresentable.HideView();
		}

		public void SetCurrentMissionState(CampaignNodeViewState state)
		{
			// Completed reads as replay and InProgress as resume; every other state, Ready and
			// Redeemed included, reads as play.
			if (state == CampaignNodeViewState.Completed)
			{
				view.playButton.label.SetLabel("SKIRMISH_REPLAY_BUTTON");
			}
			else if (state == CampaignNodeViewState.InProgress)
			{
				view.playButton.label.SetLabel("SKIRMISH_RESUME");
			}
			else 
			{
				view.playButton.label.SetLabel("SKIRMISH_PLAY_BUTTON");
			}
		}
		
		private void OnPlayClicked(BasicButtonView paramNodeView)
		{		
			// The mission comes from the selection stored on the view, not from the button passed
			// in.
			CampaignMissionNodeView nodeView = view.selectedNodeView;

			enterCampaignMatchSignal.Dispatch(nodeView.missionId);
		}

		public void SetSelectedNodeView (CampaignMissionNodeView nodeView)
		{
			CampaignView campaignView = view.campaignView;
			string missionId = nodeView.missionId;
			MissionVO mission = missionData[nodeView.missionId];
			// An unknown mission id stops here with a warning, before the view's selection or
			// title changes.
			if (mission == null)
			{
				Logger.Warn("Mission is not found for mission id specified by the node: " + missionId);
				return;
			}

			view.OnNodeSelected(nodeView);

			// Set common parameters for the section
			view.SetTitle(mission.name, mission.description);

			// Load the collection for the section
			campaignView.RefreshNodeCollection();
			view.rewardSoftView.gameObject.SetActive(false);
			view.rewardHardView.gameObject.SetActive(false);

			// Label is either an Unlock levle message if Level is too low to access the mission node
			// or title of the campaign match mission that you can play
			if (nodeView.nodeViewState != CampaignNodeViewState.Locked)
			{
				if (!campaignService.IsMissionCompleted(missionId))
				{
					int hardReward = 0;
					int softReward = 0;
					if (softReward > 0)
					{
						view.rewardSoftView.gameObject.SetActive(true);
						view.rewardSoftView.SetCurrencyData(CurrencyType.CURRENCY_SOFT, softReward);
					}

					if (hardReward > 0)
					{
						view.rewardHardView.gameObject.SetActive(true);
						view.rewardHardView.SetCurrencyData(CurrencyType.CURRENCY_HARD, hardReward);
					}
				}
			}
			else //Campaign Node Locked
			{
				// A level-gated mission shows its required level; any other lock asks the player
				// to finish the previous mission.
				if (campaignService.IsMissionLockedBasedOnLevel(missionId))
				{
					nodeView.nodeLabel.SetLabel("UNLOCK_AT_LEVEL", campaignService.MissionLevelRequirement(missionId).ToString());
				}
				else
				{
					nodeView.nodeLabel.SetLabel("CAMPAIGN_FINISH_PREVIOUS_MISSION");
				}
			}

			// The label follows the campaign service's current state, not the node's stored state.
			SetCurrentMissionState(campaignService.GetCampaignMissionState(missionId));
		}		
	}
}
