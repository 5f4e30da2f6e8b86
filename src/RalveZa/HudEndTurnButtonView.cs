/*
 * Holds the end-turn button's default and confirm layouts plus the Default/Confirming state that
 * the mediator reads. SetToDefault and SetToConfirm swap the active container and then call
 * SetState. SetState toggles the highlight and the cancel button and records the state.
 */
using strange.extensions.mediation.impl;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class HudEndTurnButtonView : View
    {
        public enum State
        {
            Default,
            Confirming
        }

        public State state { get; private set; }

        public void SetVisible(bool visible)
        {
			// Visibility goes through the button's presentable view and does not change state.
			button.presentableView.SetVisible(visible);
        }

        public BasicButtonView button;
        public BasicButtonView cancelButton;

        public UIWidget defaultIcon;
        public UIWidget waitingIcon;

		[Header("Default content")]
		public UIWidget defaultContentContainer;
		[Header("Confirm content")]
		public UIWidget confirmContentContainer;
        public LocalizedLabel subLabel;

		public void SetToDefault()
		{
			defaultContentContainer.gameObject.SetActive(true);
			confirmContentContainer.gameObject.SetActive(false);
			SetState(State.Default);
		}

		public void SetToConfirm(int numActionsAvailable)
		{
			defaultContentContainer.gameObject.SetActive(false);
			confirmContentContainer.gameObject.SetActive(true);
            // Example: a count of 3 uses the actions-available key with 3 as its argument; a count
            // of zero or less uses the none-left key.
            if (numActionsAvailable > 0)
            {
                subLabel.SetLabel("HUD_END_TURN_ACTIONS_AVAILABLE", numActionsAvailable);
            }
            else
            {
                subLabel.SetLabel("HUD_END_TURN_ACTIONS_NONE_LEFT");
            }
			SetState(State.Confirming);
		}

		private void SetState(State state)
		{
			switch (state)
			{
				// Only Default switches the icons; entering Confirming leaves them as they were.
				case State.Default:
                        defaultIcon.gameObject.SetActive(true);
                        waitingIcon.gameObject.SetActive(false);
					break;
			}

			// The highlight and the cancel button are on only in Confirming.
			button.SetHighlightActive(state == State.Confirming);
			cancelButton.gameObject.SetActive(state == State.Confirming);

			this.state = state;
		}

    }
}
