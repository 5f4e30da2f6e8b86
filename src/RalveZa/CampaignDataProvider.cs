using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
	/// <summary>
	/// The campaigns of the game data, keyed by campaign id; the id's prefix tells the kind of
	/// campaign (the story campaign, the training).
	/// </summary>
	public class CampaignDataProvider : ICampaignDataProvider
	{
		private Dictionary<string, CampaignVO> campaignData = new Dictionary<string, CampaignVO>();

		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				campaignData = JsonConvert.DeserializeObject<Dictionary<string, CampaignVO>>(data);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "campaign";
		}

		public Dictionary<string, CampaignVO> GetCampaignByType(string idPrefix)
		{
			return campaignData.Where(campaign => campaign.Key.StartsWith(idPrefix)).ToDictionary(campaign => campaign.Key, campaign => campaign.Value);
		}

		public CampaignVO this[string key]
		{
			get { return campaignData[key]; }
		}
	}
}
