/*
 * Drives a network status panel. UpdateProgressState rewrites the title, message and retry-button
 * labels for each connection state, preferring text stored by SetNetworkProgressText and otherwise
 * using fixed localization keys. When the localization dictionary isn't loaded, it overwrites the
 * labels with built-in English text. An optional progress bar, used only when showProgress is set,
 * is moved by AnimateProgress coroutines started from UpdateProgressState and UpdateProgress. The
 * retry button calls the action passed to SetCallback once SetInputListener has wired it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;


namespace RalveZa
{
	public class NetworkProgressView : View
	{
		Action confirmCallback;
		/// <summary>
		/// Set by SetNetworkProgressText; when null, the states that read it use their default key,
		/// and an empty string replaces the key as given.
		/// </summary>
		string progressTitle;
		string progressMessage;
		string buttonText;
		NetworkProgressUIState progressState;

		public LocalizedLabel titleLabel;
		public LocalizedLabel messageLabel;
		public BasicButtonView retryButton;

		public bool showProgress = false;
		[Header ("Progress Bar")]
		public GameObject progressContainer;
		public UISprite progressSprite;
		public float progressAnimationDuration = 0.25f;

		public System.Action onConfirmCompleteCallback { get; set; }

		public void UpdateProgressState(NetworkProgressUIState proressState)
		{
			string nonLocalizedTitle = string.Empty;
			string nonLocalizedMessage = string.Empty;
			string nonLocalizedButtonText = string.Empty;
			// The retry button is hidden at the start of every state change; the cases below only
			// set its label, so showing it is left to SetButtonVisible.
			retryButton.presentableView.HideView();

			switch (proressState)
			{
				// Disconnected and Failed share one branch that uses fixed keys; this branch and
				// TimedOut ignore the stored title and message.
				case NetworkProgressUIState.Disconnected:
				case NetworkProgressUIState.Failed:
					{
					if (showProgress)
						{
							progressContainer.SetActive(false);
                        }

						{
							messageLabel.SetLabel("UPDATE_FAILED");
							titleLabel.SetLabel("NETWORK_DISCONNECTED");
							retryButton.label.SetLabel("RETRY");
							nonLocalizedTitle = "NETWORK DISCONNECTED";
							nonLocalizedMessage = "The connection to the server has been lost. Trying to reconnect...";
							nonLocalizedButtonText = "RETRY";
						}
						break;
					}
				case NetworkProgressUIState.Initiated:
					{
						if (showProgress)
						{
							progressContainer.SetActive(true);
							// Resets the bar to empty before animating, so every Initiated state
							// starts from zero and fills to 0.05.
							progressSprite.rightAnchor.relative = 0f;
							StartCoroutine(AnimateProgress(0.05f));
						}

						titleLabel.SetLabel(progressTitle == null ? "NETWORK_PROGRESS" : progressTitle);
						messageLabel.SetLabel(progressMessage == null ? "NETWORK_PROGRESS" : progressMessage);
						nonLocalizedTitle = "NETWORK DISCONNECTED";
						nonLocalizedMessage = "NETWORK DISCONNECTED";
						break;
                    }
				case NetworkProgressUIState.Processing:
                    {
						titleLabel.SetLabel(progressTitle == null ? "NETWORK_PROGRESS" : progressTitle);
						messageLabel.SetLabel(progressMessage == null ? "NETWORK_PROGRESS" : progressMessage);
						nonLocalizedTitle = "NETWORK DISCONNECTED";
						nonLocalizedMessage = "NETWORK DISCONNECTED";
						break;
                    }
				case NetworkProgressUIState.ServerDown:
					{
						if(showProgress)
						{
							progressContainer.SetActive(false);
						}

						titleLabel.SetLabel(progressTitle == null ? "NETWORK_SERVERDOWN" : progressTitle);
						messageLabel.SetLabel(progressMessage == null ? "NETWORK_SERVERDOWN_MESSAGE" : progressMessage);
						retryButton.label.SetLabel("NETWORK_OPENURL");

						nonLocalizedTitle = "SERVER UNAVAILABLE";
						nonLocalizedMessage = "Server is currently under maintenance. Check back soon!";
						nonLocalizedButtonText = "Check Status";
						break;
					}				
				case NetworkProgressUIState.BattleProcessDown:
					{
						if(showProgress)
						{
							progressContainer.SetActive(false);
						}

						titleLabel.SetLabel(progressTitle == null ? "NETWORK_BATTLEDOWN" : progressTitle);
						messageLabel.SetLabel(progressMessage == null ? "NETWORK_BATTLEDOWN_MESSAGE" : progressMessage);

						nonLocalizedTitle = "BATTLE UNAVAILABLE";
						nonLocalizedMessage = "Battle is down.";
						break;
					}				
				case NetworkProgressUIState.TimedOut:
					{
						if (showProgress)
						{
							progressContainer.SetActive(false);
						}

						titleLabel.SetLabel("NETWORK_TIMEOUT");
						messageLabel.SetLabel("SLOW_CONNECTION");
						retryButton.label.SetLabel("RETRY");
						nonLocalizedTitle = "NETWORK TIMEOUT";
						nonLocalizedMessage = "The network connection is taking longer than usual. Waiting for response...";
						nonLocalizedButtonText = "RETRY";
						break;
					}
			}

			// non localized fallback
			if (!Localization.localizationHasBeenSet || Localization.dictionary == null || Localization.dictionary.Values == null || Localization.dictionary.Values.Count == 0)
			{
				// The English strings go straight to the underlying label text, replacing the keys
				// set above.
				titleLabel.label.text = nonLocalizedTitle;
				messageLabel.label.text = nonLocalizedMessage;
				// For states that set no button text, this writes an empty string.
				if (retryButton.gameObject.activeInHierarchy)
				{
					retryButton.label.localizedText = nonLocalizedButtonText;
				}
			}
		}

		public void SetNetworkProgressText(string title, string message, string buttonText = null)
		{
			progressTitle = title;
			progressMessage = message;
			this.buttonText = buttonText;
		}

		public void SetInputListener()
		{
			// Each call adds another listener. The lambda reads confirmCallback at click time, so
			// SetCallback may come before or after, and a null callback makes the click do
			// nothing.
			retryButton.onClickedSignal.AddListener((button) =>
			{
				if (confirmCallback != null)
				{
					confirmCallback();
				}
			});			
		}

		public void SetCallback(Action callback)
		{
			confirmCallback = callback;
		}

		public void SetButtonVisible(bool visible)
		{
			// Call this after UpdateProgressState, because that method hides the button on every
			// state change.
			retryButton.presentableView.SetVisible(visible);
		}

		public void UpdateProgress(float pr)
		{
			// Activated first because Unity can't start a coroutine on an inactive object;
			// activation happens even when showProgress is false.
			gameObject.SetActive(true);
			if (showProgress)
			{
				StartCoroutine(AnimateProgress(pr));
			}
		}

		/// <summary>
		/// Animates the bar from its current fill to fillAmount over progressAnimationDuration; for a
		/// duration of 0.25 at 0.125 seconds the bar is halfway to fillAmount.
		/// </summary>
		IEnumerator AnimateProgress(float fillAmount = 1f)
		{
			float t = 0f;
			// Starts from the bar's current anchor. An earlier coroutine that is still running
			// keeps writing the anchor until its own time runs out.
			float startAmount = progressSprite.rightAnchor.relative;

			// With a duration of zero or less, the loop never runs and the bar stays where it is.
			while (t < progressAnimationDuration)
			{
				t += Time.deltaTime;

				// Clamp01 pins the last frame to fillAmount. With duration 0.25 and frames of 0.1
				// seconds, t runs 0.1, 0.2 and 0.3, giving 40%, 80% and then exactly 100% of the
				// way.
				progressSprite.rightAnchor.relative = Mathf.Lerp(startAmount, fillAmount, Mathf.Clamp01(t / progressAnimationDuration));

				yield return null;
			}
		}
	}
}
