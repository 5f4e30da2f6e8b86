namespace RalveZa
{
    using System;
    using System.Collections.Generic;
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;

    /// <summary>
    /// Holds a group of radio buttons, of which one at most is active. RadioButtonContainerMediator
    /// selects and deselects them; OnButtonChanged hears of every selection.
    /// </summary>
    public class RadioButtonContainerView : View
    {
        /// <summary>
        /// When the first button is selected by itself.
        /// </summary>
        [Flags]
        public enum FirstElementSelectRule
        {
            None = 0,
            OnAwake = 1,
            OnEnable = 2,
            OnButtonsSet = 4
        }

        public List<BaseRadioButtonView> buttons = new List<BaseRadioButtonView>();
        public FirstElementSelectRule autoSelectRule = FirstElementSelectRule.OnAwake;
        public bool autoSelectFirstElement = true;

        public readonly Signal<List<BaseRadioButtonView>> buttonsSetSignal = new Signal<List<BaseRadioButtonView>>();

        /// <summary>
        /// The button now active, and whether it was already selected.
        /// </summary>
        public Action<BaseRadioButtonView, bool> OnButtonChanged;

        public BaseRadioButtonView currentActiveButton { get; set; }

        public void SetButtons(List<BaseRadioButtonView> newButtons)
        {
            buttons = newButtons;
            buttonsSetSignal.Dispatch(buttons);
        }

        public void ClearButtons()
        {
            buttons = new List<BaseRadioButtonView>();
            currentActiveButton = null;
        }

        public void DeselectAll()
        {
            foreach (BaseRadioButtonView button in buttons)
            {
                button.Deselect();
            }
            currentActiveButton = null;
        }
    }
}
