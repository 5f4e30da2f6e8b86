/*
 * Loads the "tips" manifest file into a list of TipVO and filters it by tag on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
namespace RalveZa
{
	public class TipsDataProvider : ITipsDataProvider
	{
		private List<TipVO> tipsData;

		public TipsDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				tipsData = JsonConvert.DeserializeObject<List<TipVO>>(data);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "tips";
		}

		public List<TipVO> GetTipsWithTab(string tag)
		{
			// Returns a new list of the tips whose tag_ids contain the given tag; every tip needs
			// a non-null tag_ids.
			return tipsData.Where((TipVO tipVO) => tipVO.tag_ids.Contains(tag)).ToList();
		}
	}
}
