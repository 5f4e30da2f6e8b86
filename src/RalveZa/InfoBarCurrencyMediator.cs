
/*
 * Pushes the user's currency balances into the info bar view on registration and whenever a
 * refresh is requested, then announces that the refresh happened. A second signal sets which
 * balances the view is allowed to update.
 */
namespace RalveZa
{
	public class InfoBarCurrencyMediator : ListenerMediator
	{
		[Inject]
		public InfoBarCurrencyView view { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }

		[Inject]
		public SetUserProfileCurrencyToCurrentValue setUserProfileCurrencyToCurrentValue { get; set; }
		[Inject]
		public SetUserProfileCurrencyFilteringSignal setUserProfileCurrencyFilteringSignal { get; set; }
		[Inject]
		public UserProfileCurrencyWasUpdatedSignal userProfileCurrencyWasUpdatedSignal { get; set; }

		public InfoBarCurrencyMediator()
		{
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(setUserProfileCurrencyToCurrentValue, OnSetCurrencyToCurrentValue);
			RegisterListener(setUserProfileCurrencyFilteringSignal, OnSetCurrencyFiltering);
		}

		public override void OnRegister()
		{
			base.OnRegister();

			// Fills the labels from the model as soon as the mediator registers, using whatever
			// filter the view holds at that moment.
			view.UpdateCurrency(userModel);
		}

		private void OnSetCurrencyFiltering(CurrencyUpdateFilter filter)
		{
			// Only stores the filter; the labels change at the next refresh.
			view.updateFilter = filter;
		}

		private void OnSetCurrencyToCurrentValue()
		{
			view.UpdateCurrency(userModel);

			// Dispatched only after the view has been updated from the model.
			userProfileCurrencyWasUpdatedSignal.Dispatch();
        }
	}
}
