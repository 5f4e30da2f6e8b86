namespace RalveZa
{
	/// <summary>
	/// A click on a campaign node selects it (CampaignNodeSelectedSignal); Acknowledge takes a
	/// disengaged mission's notice as seen, so the node shows its state from then on.
	/// </summary>
	public class CampaignMissionNodeMediator : ListenerMediator
	{
		[Inject]
		public CampaignMissionNodeView view { get; set; }

		[Inject]
		public CampaignNodeSelectedSignal campaignNodeSelectedSignal { get; set; }

		[Inject]
		public ICampaignService campaignService { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<BaseRadioButtonView>(view.OnClickedSignal, OnNodeClicked);
		}

		public void Acknowledge()
		{
			campaignService.AcknowledgeUnlock(view.missionId, success =>
			{
				if (success)
				{
					view.SetNodeState(campaignService.GetCampaignMissionState(view.missionId));
				}
			});
		}

		private void OnNodeClicked(BaseRadioButtonView button)
		{
			campaignNodeSelectedSignal.Dispatch(view);
		}
	}
}
