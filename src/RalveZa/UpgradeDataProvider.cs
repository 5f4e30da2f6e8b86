/*
 * Loads upgrade definitions through a promise chain. Init fetches the "upgrade" manifest entry,
 * ParseData deserializes it through GameDataFetcher, and OnPostDeserialize keys the list with
 * CreateKeyedData and resolves the promise. The indexer then returns entries by id, and
 * StoreStreamingZeroData writes the loaded set out in ZeroFormatter form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.promise.impl;
using RalveZa.BattleCore;
using ZeroFormatter;
namespace RalveZa
{
	public class UpgradeDataProvider : IUpgradeDataProvider
	{
		private static UpgradeDataProvider instance = null;

		private Dictionary<string, UpgradeVO> upgradeData;

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public static UpgradeDataProvider GetInstance()
		{
			if (instance == null)
			{
				instance = new UpgradeDataProvider();
			}
			return instance;
		}

		public UpgradeVO this[string id]
		{
			get
			{
				// Any failure, whether an unknown id or a lookup before loading finishes, is
				// logged as a warning and returns null, so callers must check for null.
				try
				{
					return upgradeData[id];
				}
				catch (Exception)
				{
					Logger.Warn((object)("Upgrade data provider does not have a key for an upgrade id: " + id));
					return null;
				}
			}
		}

		public void Init(Action completeCallback)
		{
			// Wraps the promise form for callers that only need a completion callback.
			Init().Then(delegate(List<UpgradeVO> dt)
			{
				completeCallback();
			});
		}

		public virtual Promise<List<UpgradeVO>> Init()
		{
			Promise<List<UpgradeVO>> catalogPromise = new Promise<List<UpgradeVO>>();
			manifestFileData.GetFileManifestData(GetDataId()).Then(delegate(ManifestFileVO fileVO)
			{
				ParseData(fileVO, catalogPromise);
			});
			return catalogPromise;
		}

		public Promise<List<UpgradeVO>> ParseData(ManifestFileVO manifestFileVO, Promise<List<UpgradeVO>> catalogPromise)
		{
			GameDataFetcher.DeserializeData<List<UpgradeVO>>(manifestFileVO).Then(delegate(List<UpgradeVO> parsed)
			{
				OnPostDeserialize(catalogPromise, parsed);
			});
			return catalogPromise;
		}

		public virtual void OnPostDeserialize(Promise<List<UpgradeVO>> catalogPromise, List<UpgradeVO> deserializedData)
		{
			upgradeData = GameDataParseUtil.CreateKeyedData(deserializedData, null);
			catalogPromise.Dispatch(deserializedData);
		}

		public void StoreStreamingZeroData(ManifestFileVO manifestFileVO)
		{
			// Needs a finished load, since it serializes upgradeData's values; the bytes are
			// stored with the ".zero" extension argument.
			byte[] bytes = ZeroFormatterSerializer.Serialize(upgradeData.Values.ToList());
			GameDataFetcher.StoreStreamingDataBytes(manifestFileVO, bytes, ".zero");
		}

		public static string GetDataId()
		{
			return "upgrade";
		}
	}
}
