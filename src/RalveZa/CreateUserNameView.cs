/*
 * Holds the scene references and timings for the username screen, plus helpers that show a red or
 * green status message and toggle the name Done button.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CreateUserNameView : View
	{
		public BasicButtonView nameInputDoneButton;
		public BasicButtonView pictureSelectDoneButton;
		public UIInput nameInput;
		public ProfilePictureSelectionView pictureSelection;
		public LocalizedLabel statusLabel;

		public BasePresentableView nameEntryTitle;
		public BasePresentableView nameEntryUI;
		public BasePresentableView pictureSelectTitle;
		public BasePresentableView pictureSelectUI;
		
		public GameObject approvalIndicatorGo;
		
		public float initialDelay = 0.3f;
		public float delayBetweenTitleAndUI = 0.5f;
		public float delayBeforeClosing = 1f;

		/// <summary>
		/// isError defaults to true, so a bare call shows the message in red.
		/// </summary>
		public void SetStatusMessage(string msg, bool isError=true) {
			statusLabel.gameObject.SetActive(true);
			statusLabel.SetLabel(msg);
			if (isError) {
				statusLabel.SetColor(Color.red);
			} else {
				statusLabel.SetColor(Color.green);
			}
		}
		
		public void ClearStatusMessage() {
			statusLabel.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Safe to call when no name Done button is assigned; it then does nothing.
		/// </summary>
		public void SetDoneButtonActive(bool active) {
			if (nameInputDoneButton == null) {
				return;
			}
			nameInputDoneButton.SetButtonEnabled(active);
		}
	}
}
