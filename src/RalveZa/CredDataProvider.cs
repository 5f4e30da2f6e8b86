using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using strange.extensions.promise.impl;

namespace RalveZa
{
	/// <summary>
	/// The PvP tiers of the game data, each with the cred it takes to enter it.
	/// </summary>
	public class CredDataProvider : ICredDataProvider
	{
		public List<TierVO> tierData { get; private set; }

		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public void Init(Action completeCallback)
		{
			Init().Then(completeCallback);
		}

		public Promise Init()
		{
			var promise = new Promise();
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				tierData = JsonConvert.DeserializeObject<List<TierVO>>(data);
				promise.Dispatch();
			});
			return promise;
		}

		private string GetDataId()
		{
			return "cred";
		}
	}
}
