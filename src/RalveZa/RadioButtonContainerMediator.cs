/*
 * Makes one radio button in the view active at a time and decides when the first button is
 * selected automatically. The view's autoSelectRule flags allow that on the first config-ready, on
 * every config-ready, or when the view signals a new button list, and autoSelectFirstElement must
 * also be set. Each button from that list reports its selection back here. The others are then
 * deselected, the active button is recorded, and the view's OnButtonChanged is told whether that
 * button was already active.
 */
using UnityEngine;
using System.Collections.Generic;


namespace RalveZa
{
    public class RadioButtonContainerMediator : ListenerMediator
    {
        bool firstButtonAlreadySelected;
        bool buttonsRegistered;

        [Inject]
        public RadioButtonContainerView view { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners ();
            RegisterListener<List<BaseRadioButtonView>>(view.buttonsSetSignal, OnButtonsSet);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // autoSelectRule is a set of flags, and each test checks that one bit is present, so
            // several rules can apply together.
            bool canSelectOnAwake = ((view.autoSelectRule & RadioButtonContainerView.FirstElementSelectRule.OnAwake) == RadioButtonContainerView.FirstElementSelectRule.OnAwake);
            bool canSelectOnEnable = ((view.autoSelectRule & RadioButtonContainerView.FirstElementSelectRule.OnEnable) == RadioButtonContainerView.FirstElementSelectRule.OnEnable);

            // OnAwake selects the first button only once, on the first config-ready. Later calls
            // fall through to the OnEnable rule, which selects again each time.
            if (!firstButtonAlreadySelected && canSelectOnAwake)
            {
                firstButtonAlreadySelected = true;
                SelectDefault();
            }
            else if (canSelectOnEnable)
            {
                SelectDefault();
            }
            else if (!buttonsRegistered && view.buttons != null && view.buttons.Count > 0)
            {
                OnButtonsSet(view.buttons);
            }
        }

        void SelectDefault()
        {
            if (!view.autoSelectFirstElement)
            {
                return;
            }

            if (view.buttons == null || view.buttons.Count == 0)
            {
                return;
            }

            firstButtonAlreadySelected = true;

            view.currentActiveButton = view.buttons[0];
            // Records whether the first button was already selected before Select runs, and passes
            // that to OnButtonChanged.
            bool prevSelected = view.currentActiveButton.baseButton.isSelected;

            foreach (var b in view.buttons)
            {
                if(b != view.currentActiveButton)
                    b.Deselect();
            }

            view.currentActiveButton.Select();

            if (view.OnButtonChanged != null)
            {
                view.OnButtonChanged(view.currentActiveButton, prevSelected);
            }
        }

        void OnButtonsSet(List<BaseRadioButtonView> buttons)
        {
            buttonsRegistered = true;
            view.currentActiveButton = null;
            if (buttons == null || buttons.Count == 0)
            {
                return;
            }

            foreach (var button in buttons)
            {
                // Plain assignment replaces any earlier handler on the button rather than adding
                // another one.
                button.OnSelected = OnButtonSelected;
            }

            bool canSelectOnButtonsSet = ((view.autoSelectRule & RadioButtonContainerView.FirstElementSelectRule.OnButtonsSet) == RadioButtonContainerView.FirstElementSelectRule.OnButtonsSet);

            if (canSelectOnButtonsSet)
            {
                SelectDefault();
            }
        }

        void OnButtonSelected(BaseRadioButtonView button)
        {
            foreach (var b in view.buttons)
            {
                if (b != button)
                {
                    b.Deselect();
                }
            }

            // True when the active button is chosen again. It is then not re-selected, but the
            // callback still fires.
            bool prevSelected = (button == view.currentActiveButton);

            if (!prevSelected)
            {
                view.currentActiveButton = button;
                view.currentActiveButton.Select();
            }

            if (view.OnButtonChanged != null)
            {
                view.OnButtonChanged(view.currentActiveButton, prevSelected);
            }
        }
    }
}
