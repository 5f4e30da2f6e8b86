/*
 * Defines fetching the list of shop card data through a promise.
 */
using strange.extensions.promise.impl;
using System.Collections.Generic;

namespace RalveZa
{
    public interface IShopCardsDataProvider
    {
		Promise<List<ShopCardsVO>> GetShopCardsData ();
	}
}
