using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// This service will handle determining what is being purchased, initiating the purchase request
    /// and calling the appropriately mapped service.
    /// </summary>
	public interface IPurchaseService
	{
		/// <summary>
		/// Requests a given purchase.
		/// </summary>
		/// <param name="purchaseEntryData">Purchase entry data.</param>
		/// <param name="onPurchaseResponseHandler">On purchase response handler.</param>
		void RequestPurchase (PurchaseEntryData purchaseEntryData, PurchaseResponseHandler onPurchaseResponseHandler);

		/// <summary>
		/// Validates the payment agaisnt the local inventory.
		/// </summary>
		/// <returns><c>true</c> if this instance has enough of each payment parameter; otherwise, <c>false</c>.</returns>
		/// <param name="payment">Payment Dictionary where the key is the resource type and the value is the minimum number of that resource.</param>
		bool ValidatePayment (Dictionary<string,int> payment);

		/// <summary>
		/// Checks if the given payment dictionary to see if everything is free. Free is represented by -1 values in the values of the dictionary. 
		/// </summary>
		/// <returns><c>true</c> if this instance is free the specified payment; otherwise, <c>false</c>.</returns>
		/// <param name="payment">Payment.</param>
		bool IsFree (Dictionary<string,int> payment);

		/// <summary>
		/// Determines whether this instance is real currency.
		/// </summary>
		/// <returns><c>true</c> if this instance is real currency the specified payment; otherwise, <c>false</c>.</returns>
		/// <param name="payment">Payment.</param>
		bool IsRealCurrency (Dictionary<string,int> payment);

		/// <summary>
		/// Shows an insufficient funds message for the given pricing model.
		/// </summary>
		/// <param name="price">Price.</param>
		void ShowInsufficientFundsMessage (Dictionary<string,int> price);

		/// <summary>
		/// Determines whether the given price dictionary has multiple prices.
		/// </summary>
		/// <returns><c>true</c> if this instance has multiple prices the specified price; otherwise, <c>false</c>.</returns>
		/// <param name="price">Price.</param>
		bool HasMultiplePrices(Dictionary<string,int> price);

		/// <summary>
		/// Splits the given prices into two. When having more than 1 GameCurrency in a item - these items will be split in two.
		/// </summary>
		/// <returns>The prices.</returns>
		/// <param name="price">Price.</param>
		List<Dictionary<string,int>> SplitPrices(Dictionary<string,int> price);
	}
}
