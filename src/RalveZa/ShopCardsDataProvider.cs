/*
 * Supplies the shop card list from the "shop-cards" manifest file and caches it after the first
 * load, so later GetShopCardsData calls resolve a new promise with the cached list. PickWeighted
 * makes a random choice among probability entries, in proportion to their weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.promise.impl;
namespace RalveZa
{
	public class ShopCardsDataProvider : IShopCardsDataProvider
	{
		private List<ShopCardsVO> _shopCardsData;

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public Promise<List<ShopCardsVO>> GetShopCardsData()
		{
			// Until a load has finished, every call starts another Init with its own file request.
			if (_shopCardsData == null)
			{
				return Init();
			}
			Promise<List<ShopCardsVO>> promise = new Promise<List<ShopCardsVO>>();
			promise.Dispatch(_shopCardsData);
			return promise;
		}

		public Promise<List<ShopCardsVO>> Init()
		{
			Promise<List<ShopCardsVO>> resultPromise = new Promise<List<ShopCardsVO>>();
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				_shopCardsData = JsonConvert.DeserializeObject<List<ShopCardsVO>>(data);
				resultPromise.Dispatch(_shopCardsData);
			});
			return resultPromise;
		}

		public static ShopCardProbabilityVO PickWeighted(IEnumerable<ShopCardProbabilityVO> sources)
		{
			if (!sources.Any())
			{
				return null;
			}
			IEnumerable<ShopCardProbabilityVO> enumerable = sources.OrderBy((ShopCardProbabilityVO i) => i.weight);
			double num = enumerable.Sum((ShopCardProbabilityVO i) => i.weight);
			Random random = new Random();
			double num2;
			while (true)
			{
				// The draw lies in [0, total). Walking the items in ascending weight order and
				// subtracting each weight finds the item whose band holds the draw: with weights 1
				// and 3 (total 4), a draw of 2.5 passes the first item (2.5 - 1 = 1.5) and picks
				// the second because 1.5 < 3. A remainder below double.Epsilon also picks the
				// current item, and if rounding runs past the list, the outer loop draws again.
				num2 = random.NextDouble() * num;
				foreach (ShopCardProbabilityVO item in enumerable)
				{
					if (!(num2 < double.Epsilon) && !(num2 < (double)item.weight))
					{
						num2 -= (double)item.weight;
						continue;
					}
					return item;
				}
			}
		}

		private string GetDataId()
		{
			return "shop-cards";
		}
	}
}
