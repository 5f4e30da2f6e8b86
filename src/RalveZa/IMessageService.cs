using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Shows spinners, messages, confirmations, errors and dialogs; only one network progress UI
    /// exists at a time.
    /// </summary>
    public interface IMessageService
    {
		/// <summary>
		/// Gets the state of this instance.
		/// </summary>
		NetworkProgressUIState GetNetworkProgressUIState();

		/// <summary>
		/// Sets the network progress UI state.
		/// </summary>
		/// <param name="progressUIState">Progress UI state.</param>
		void SetNetworkProgressUIState(NetworkProgressUIState progressUIState);

		/// <summary>
		/// Gets a value indicating whether the progress UI is visible.
		/// </summary>
		/// <value><c>true</c> if is progress UIO visible; otherwise, <c>false</c>.</value>
		bool isNetworkProgressUIVisible { get; }

		/// <summary>
		/// Gets a value indicating whether this instance has a native dialog visible.
		/// </summary>
		/// <value><c>true</c> if is native dialog; otherwise, <c>false</c>.</value>
		bool isNativeDialog { get; }

		/// <summary>
        /// Shows a modal Progress ui that shows a spinner and no text.
        /// </summary>
        void ShowNetworkProgressUI (Action callback = null);

        /// <summary>
        /// Hides the network progress UI.
        /// </summary>
        void HideNetworkProgressUI ();

        /// <summary>
        /// Updates the network progress UI.
        /// </summary>
        /// <param name="progress">Progress.</param>
        void UpdateNetworkProgressUI(float progress);

		/// <summary>
		/// Sets the progress window text.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
        /// <param name="buttonText">Button text. If null or empty, the button will be hidden.</param>
		void SetNetworkProgressText(string title, string message, string buttonText = null);

		/// <summary>
		/// Sets the network progress button visible.
		/// </summary>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		void SetNetworkProgressButtonVisible(bool visible);

        /*
          ------------------------
          GENERIC MESSAGE
          ------------------------
        */

        /// <summary>
        /// Show the given message for the given number of seconds. If modal is true the OK button will dismiss the message.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="secs">The length of time in seconds to show the message before dismissing it.</param>
        /// <param name="isModal">Set to true to display an OK button which will dismiss the popup when clicked. Set to
        ///     false to have the message automatically removed after the given number of seconds has passed.</param>
        void ShowMessage(string msg, float secs, bool isModal);


        /// <summary>
        /// Show the given message for the given number of seconds. If modal is true the OK button will dismiss the message.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="secs">The length of time in seconds to show the message before dismissing it.</param>
        /// <param name="isModal">Set to true to display an OK button which will dismiss the popup when clicked. Set to
        ///     false to have the message automatically removed after the given number of seconds has passed.</param>
        void ShowMessageLarge (string msg, float secs, bool isModal);

        /// <summary>
        /// Set the given message then wait for the OK button to be pressed before returning.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        IEnumerator ShowMessageCoroutine(string msg);


        /// <summary>
        /// Set the given message then wait for the OK button to be pressed before returning.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="isModal">Set to true to pop up a modal dialog.</param>
        IEnumerator ShowMessageCoroutine(string msg, bool isModal);

        /// <summary>
        /// Set the given message then wait for the OK button to be pressed before returning.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="secs">The length of time in seconds to show the message before dismissing it.</param>
        IEnumerator ShowMessageCoroutine(string msg, float secs);

        /// <summary>
        /// Set the given message then wait for the OK button to be pressed before returning.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="secs">The length of time in seconds to show the message before dismissing it.</param>
        /// <param name="isModal">Set to true to pop up a modal dialog.</param>
        /// <param name="largeFont">Use large font for message.</param>
        IEnumerator ShowMessageCoroutine(string msg, float secs, bool isModal, bool largeFont);

        /*
          ------------------------
          CONFIRMATION
          ------------------------
        */

        /// <summary>
        /// Show a message and wait for either the OK or Cancel button to be pressed.
        /// If showCancel is false the function will immediately invoke the callback when
        /// OK is pressed. If showCancel is true the callback will be executed immediately
        /// if the Cancel button is pressed. If OK is pressed the function will present another
        /// popup warning that the action is irreversible. If the user presses OK, the callback
        /// is executed, if not the message is dismissed.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        /// <param name="callback">The function to execute if OK is pressed.</param>
        /// <param name="showCancel">Set to true to show a Cancel button along with the OK. Also set to true to require a confirmation before completion.</param>
		void ShowConfirmMessage(string msg, Action callback = null, bool showCancel = false, string okLocString = "", string cancelLocString = "");


        /// <summary>
        /// Shows a message telling the user why they are getting a package of tutorial rewards while still in the tutorial state.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="imageUrl">Image URL.</param>
        /// <param name="buttonText">Button text.</param>
        /// <param name="callback">Callback.</param>
        void ShowTutorialDialog(string title, string imageUrl, string buttonText = "OK", Action callback = null);

        /*
          ------------------------
          ERRORS
          ------------------------
        */

        /// <summary>
        /// Shows a message telling the user they can not complete an action.
        /// If the confirm flag is set to true it will inform the user that their action (queued before the error) must be reset.
        /// </summary>
        /// <param name="msg">Message.</param>
        void ShowError(string msg, bool confirm = true);

        /// <summary>
        /// Shows a message telling the user they can not complete an action and then executes the callback function.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="callback">Callback.</param>
        void ShowError(string msg, Action callback);


        /// <summary>
        /// Show an error message and execute the callback function.
        /// If confirm is false then the error will be displayed and the callback will be executed immediately.
        /// If confirm is true then it will present the user with a warning that their action must be reset.
        /// </summary>
        /// <param name="msg">The message to show as an error.</param>
        /// <param name="confirm">Set to true to confirm the error incurred by the user.</param>
        /// <param name="callback">The function to execute when the user acknowledges the error.</param>
        IEnumerator ShowErrorCoroutine(string msg, bool confirm, Action callback);

        /// <summary>
        /// Hides the message.
        /// </summary>
        void HideMessage();


        /// <summary>
        /// Registers a widget under key so ShowDialog can parent dialogs to it.
        /// </summary>
        void AddDialogContainer(string key, UIWidget container);
        /// <summary>
        /// Removes the container; later dialogs using that key no longer target it.
        /// </summary>
        void RemoveDialogContainer(string key);

        /// <summary>
        /// containerKey chooses a registered container; dialogPrefab overrides the default view.
        /// </summary>
        GenericConfirmationDialogView ShowDialog(String title, String text, Action<DialogResult> callback = null, DialogType dType = DialogType.YesNo, string containerKey = null, GenericConfirmationDialogView dialogPrefab = null);
    }
}
