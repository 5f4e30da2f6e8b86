using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The colors are grouped by explicit bases: Default-based at 0 to 7, Alt at 50 to 57, currency
    /// at 200 onward, status at 300 to 302, and team at 310 to 311.
    /// </summary>
    public enum ColorID
    {
        /// default colors
        Default,
		Active,
		Inactive,
		Selected,
		Disabled,
		Highlighted,
		Pressed,
		Blurred,

		/// alt colors *********************
		Alt = 50,
		AltActive,
		AltInactive,
		AltSelected,
		AltDisabled,
		AltHighlighted,
		AltPressed,
		AltBlurred,

		/// currency colors ***************
		CurrencySoft = 200,
		CurrencySoftInsufficient,
		CurrencyHard,
		CurrencyHardInsufficient,
        CurrencyReal,
        /// <summary>
        /// Funds = 200 + 6 = 206, outside the implicit run of 200 to 204.
        /// </summary>
        Funds = CurrencySoft + 6,
		/// <summary>
		/// FundsInsufficient = CurrencyHard + 6 = 202 + 6 = 208. Inserting a member above
		/// CurrencyHard would shift this value.
		/// </summary>
		FundsInsufficient = CurrencyHard + 6,

        /// status colors
        Positive = 300,
		Negative, 
		Neutral,

		/// team colors **********************
        Ally = 310,
		Enemy, 

		/// the views' own colors, as their swatches name them
		PRIMARY = 400,
		ALERT,
		None,
		Cancel,
		unit_select,
		unit_na,
		ETC_HUD_Root_1,
		ETC_HUD_Root_2,
		DailyQuestUnlockSoftBackground,
		DailyQuestUnlockHardBackground,
	}	
}
