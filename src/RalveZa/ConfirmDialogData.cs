/*
 * Plain settings holder for a purchase confirmation dialog, carrying texts, item, unit and price
 * data plus a callback that receives the ConfirmDialogView.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Config for a purchase confirmation dialog.
	/// </summary>
	public class ConfirmDialogData 
	{
		public string title;
		public string subTitle;
		public string description;
	    public string imageId;
		public string gachaId;
	    /// <summary>
	    /// Defaults to one image slot when not set.
	    /// </summary>
	    public int imageSlotCount = 1;
		public string itemId;
	    public string unitId;
		public int unitQuantity;
	    public string buttonText;
	    public Dictionary<string, int> price;
	    public string buttonTimerText;

		public System.Action<ConfirmDialogView> callback;

		public Signal<bool> waitForCompletionSignal;
		public bool outOfStock;
	}
}
