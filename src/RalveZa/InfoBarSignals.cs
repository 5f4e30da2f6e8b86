/*
 * Declares StrangeIoC signals for the info bar and the user profile currency. Most of them carry
 * nothing. The others pass a string, a CurrencyUpdateFilter, InfoBarVisibilityFlags or
 * InfoBarButtonFlags, so one dispatch hands listeners the whole value at once.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class UpdateInfoBarPlayerProfileSignal : Signal {
		public UpdateInfoBarPlayerProfileSignal () {

		}
	}

	public class UpdateInfoBarPlayerDetailsSignal : Signal<string> {
		public UpdateInfoBarPlayerDetailsSignal () {

		}
	}

	public class SetUserProfileCurrencyToCurrentValue : Signal {
		public SetUserProfileCurrencyToCurrentValue () {}
	}

	public class SetUserProfileCurrencyFilteringSignal : Signal<CurrencyUpdateFilter> {
		public SetUserProfileCurrencyFilteringSignal () {}
	}

	public class UserProfileCurrencyWasUpdatedSignal : Signal
	{
		public UserProfileCurrencyWasUpdatedSignal () { }
	}

	public class UserColorChangedSignal : Signal
	{
		public UserColorChangedSignal () { }
	}

	public class SetInfoBarVisibilitySignal : Signal<InfoBarVisibilityFlags> {
		public SetInfoBarVisibilitySignal () {

		}
	}

	public class SetInfoBarButtonEnabledStatesSignal : Signal<InfoBarButtonFlags> {
		public SetInfoBarButtonEnabledStatesSignal () {

		}
	}
}
