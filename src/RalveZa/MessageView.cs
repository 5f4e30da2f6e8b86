/*
 * Shows a popup that is either a titled dialog with one button or a message that closes itself
 * after a duration or on a confirm or cancel click. Both entry points present the view, set the
 * labels and wire the button listeners. Every close path goes through HideUIElements, which waits
 * for the presentable's hide callback and then deactivates the whole object and clears the
 * texture. The showStopper flag, set by HideMessage and the click handlers, ends the timed wait
 * early. The stored completion callback runs only through OnButtonClick.
 */
using System;
using System.Collections;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	/**
	 * Popup that shows a message with an optional OK button
	 */
	public class MessageView : View
	{
		// Components
		public UISprite background; // Drop-shadow background for the text message
		public BasicButtonView confirmButton;
		public BasicButtonView cancelButton;
		public Transform okMiddleMarker;
		public Transform okWithCancelMarker;
		public LocalizedLabel titleLabel;
		public LocalizedLabel messageLabel;
		public LocalizedLabel messageLabelLarge;
		public UISprite blackBackgroundSprite;
		public UITexture uiTexture;
		public int errorFontSize = 144;
		public int normalFontSize = 84;

		/// <summary>
		/// Set by HideMessage and the click handlers to end the timed wait in ShowMessage on its
		/// next frame; ShowMessage resets it on entry and again after the wait.
		/// </summary>
		private bool showStopper;
		/// <summary>
		/// Run by OnButtonClick and then cleared; HideMessage and OnCancelClick null it, so closing
		/// that way never runs it.
		/// </summary>
		private Action onMessageCompleteCallback;
		private bool isConfirm;
		public BasePresentableView presentable;
		public BasePresentableView blurPresentable;


		protected override void Awake() 
		{
			base.Awake();
			// The black backdrop starts hidden; ShowMessage turns it on only when no blur child
			// was found.
			blackBackgroundSprite.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();
			// Stays null when no BlurPresentableView child exists, which makes ShowMessage fall
			// back to the black backdrop.
			blurPresentable = GetComponentInChildren<BlurPresentableView>();
		}

		protected void OnDisable()
		{
			// HideUIElements deactivates this object at the end of every hide, so this removes
			// both click listeners before the next show adds its own.
			if (confirmButton != null)
			{
				confirmButton.onClickedSignal.RemoveListener(OnButtonClick);
				cancelButton.onClickedSignal.RemoveListener(OnCancelClick);
			}
		}

		/// <summary>
		/// Clears both message labels and centers the single button; the callback runs only if that
		/// button is clicked, through OnButtonClick.
		/// </summary>
		public void ShowDialog(string title, string buttonActionText = "OK", Action callback = null)
		{
			presentable.PresentView ();
			background.gameObject.SetActive(true);
			messageLabel.localizedText = String.Empty;
			messageLabelLarge.localizedText = String.Empty;
			titleLabel.SetLabel(title);
			titleLabel.gameObject.SetActive(true);
			confirmButton.gameObject.SetActive(true);
			confirmButton.transform.localPosition = okMiddleMarker.localPosition;
			cancelButton.gameObject.SetActive(false);
			confirmButton.label.SetLabel(buttonActionText);
			onMessageCompleteCallback = callback;
			confirmButton.onClickedSignal.AddListener(OnButtonClick);
		}

		/// <summary>
		/// As an iterator, the body runs only when driven, for example by StartCoroutine. With a
		/// duration above zero the message hides itself; with zero or less it stays up until a
		/// click or HideMessage.
		/// </summary>
		public IEnumerator ShowMessage(string msg, bool isModal, float duration, bool confirm, int fontSize, bool largeFont, Action callback, bool showCancel = false, string okLocString = "", string cancelLocString="")
		{
			presentable.PresentView ();
			blackBackgroundSprite.gameObject.SetActive(blurPresentable == null);
			isConfirm = confirm;
			showStopper = false;

			// The incoming text is treated as a localization key and resolved before it is placed
			// on a label.
			msg = Localization.Get(msg);

			if(largeFont)
			{
				messageLabel.gameObject.SetActive(false);
				messageLabelLarge.gameObject.SetActive(true);
				messageLabelLarge.localizedText = msg;
			}
			else
			{
				messageLabelLarge.gameObject.SetActive(false);
				messageLabel.gameObject.SetActive(true);
				messageLabel.localizedText = msg;
			}

			background.gameObject.SetActive(isModal);

			// With duration 2, the loop yields once per frame and adds Time.deltaTime, so at 60
			// frames per second it ends after about 120 frames, or on the first frame after
			// showStopper becomes true.
			if (duration > 0)
			{
				confirmButton.gameObject.SetActive(false);

				if (confirm)
				{
					Logger.Warn("Cannot have confirm button with duration.");
				}
				float time = 0;

				while (!showStopper && (time < duration))
				{
					yield return null;
					time += Time.deltaTime;
				}

				showStopper = false;
				HideUIElements();

				// This is the parameter, not the stored field, so it still runs after HideMessage
				// ends the wait early.
				if (callback != null)
				{
					callback();
				}
			}
			else if (confirm)
			{
				// Stores the callback so OnButtonClick can run it once on the click.
				confirmButton.gameObject.SetActive(true);
				onMessageCompleteCallback = callback;
				confirmButton.onClickedSignal.AddListener(OnButtonClick);
			}

			// A null or empty key falls back to the OK and CANCEL keys.
			if(string.IsNullOrEmpty(okLocString))
			{
				confirmButton.label.SetLabel("OK");
			}
			else
			{
				confirmButton.label.SetLabel(okLocString);
			}

			if(string.IsNullOrEmpty(cancelLocString))
			{
				cancelButton.label.SetLabel("CANCEL");
			}
			else
			{
				cancelButton.label.SetLabel(cancelLocString);
			}

			// With a cancel button, OK moves to the side marker so both buttons fit; otherwise it
			// is centered.
			confirmButton.transform.localPosition = showCancel ? okWithCancelMarker.localPosition : okMiddleMarker.localPosition;
			cancelButton.gameObject.SetActive(showCancel);
			cancelButton.onClickedSignal.AddListener(OnCancelClick);
		}

		public void UpdateTexture(Texture t)
		{
			uiTexture.gameObject.SetActive(true);
			uiTexture.mainTexture = t;
		}

        /**
         * External method to hide the current message.
         */
		public void HideMessage()
		{
			// Drops the stored callback first so hiding this way never runs it, then sets
			// showStopper so a running timed ShowMessage leaves its loop on the next frame.
			onMessageCompleteCallback = null;
			showStopper = true;
			HideUIElements();
		}

		private void OnClick()
		{
			if (isConfirm)
			{
				OnButtonClick(confirmButton);
			}
		}

		private void OnButtonClick(BasicButtonView button)
		{
			// Detaches both handlers before hiding so later clicks on either button don't reach
			// them; the callback is cleared after it runs, so it runs once.
			confirmButton.onClickedSignal.RemoveListener(OnButtonClick);
			cancelButton.onClickedSignal.RemoveListener(OnCancelClick);

			showStopper = true;
			HideUIElements();
			if (onMessageCompleteCallback != null) { onMessageCompleteCallback(); }
			onMessageCompleteCallback = null;
		}

		/// <summary>
		/// Same teardown as a confirm click, but the stored callback is dropped without running.
		/// </summary>
		private void OnCancelClick(BasicButtonView button)
		{
			confirmButton.onClickedSignal.RemoveListener(OnButtonClick);
			cancelButton.onClickedSignal.RemoveListener(OnCancelClick);

			showStopper = true;
			HideUIElements();
			onMessageCompleteCallback = null;
		}

		private void HideUIElements()
		{
			// All cleanup happens in the hide callback, which runs whether or not the animation
			// completed; deactivating the object here in turn triggers OnDisable.
			presentable.HideView(false, (animWasCompleted) =>
			{
				background.gameObject.SetActive(false);
				confirmButton.gameObject.SetActive(false);
				messageLabel.gameObject.SetActive(false);

				GetComponent<UIWidget>().alpha = 0.0f;
				gameObject.SetActive(false);
				uiTexture.mainTexture = null;
			});
		}
	}
}
