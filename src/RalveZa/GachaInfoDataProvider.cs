/*
 * Loads the gacha-info manifest entry, deserializes it into a list and keeps it in gachaData. Both
 * Init overloads finish only once the parsed list is stored.
 */
using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;

namespace RalveZa
{
	/// <summary>
	/// The gacha (card pack) descriptions of the game data.
	/// </summary>
	public class GachaInfoDataProvider : IGachaInfoDataProvider
	{
		/// <summary>
		/// Stays null until the promise from Init has dispatched.
		/// </summary>
		public List<GachaInfoVO> gachaData { get; private set; }

		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public void Init(Action completeCallback)
		{
			// The callback form drops the list and only signals completion.
			Init().Then(delegate(List<GachaInfoVO> data)
			{
				completeCallback();
			});
		}

		public Promise<List<GachaInfoVO>> Init()
		{
			var promise = new Promise<List<GachaInfoVO>>();
			manifestFileData.GetFileManifestData(GetDataId()).Then(delegate(ManifestFileVO fileVO)
			{
				GameDataFetcher.DeserializeData<List<GachaInfoVO>>(fileVO).Then(delegate(List<GachaInfoVO> parsed)
				{
					gachaData = parsed;
					promise.Dispatch(parsed);
				});
			});
			return promise;
		}

		public static string GetDataId()
		{
			return "gacha-info";
		}
	}
}
