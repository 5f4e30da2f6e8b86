namespace RalveZa
{
	/// <summary>
	/// Mediates CampaignView, which has no signals: the sector map and the node selection drive it
	/// (CampaignSectorMapMediator, CampaignNodeSelectedCommand).
	/// </summary>
	public class CampaignMediator : ListenerMediator
	{
		[Inject]
		public CampaignView view { get; set; }
	}
}
