using strange.extensions.promise.impl;

namespace RalveZa
{
	/// <summary>
	/// Navigation service.
	/// NOTE: Intended for main.unity - not battle.unity.
	/// </summary>
	public interface INavigationService
	{
		/// <summary>
		/// Gets the state of the infobar visibility flags.
		/// </summary>
		/// <value>The infobar visibility flags.</value>
		InfoBarVisibilityFlags infoBarVisibilityFlags { get;  }


        /// <summary>
        /// Which infobar buttons are active.
        /// </summary>
        InfoBarButtonFlags infoBarButtonsActiveFlags { get;  }


        /// <summary>
        /// Metadata for the view on top of the stack.
        /// </summary>
        UIViewControllerMetaData GetTopViewMeta ();

        /// <summary>
        /// True if the view is anywhere on the stack.
        /// </summary>
        bool IsViewOnStack (ViewId viewId);

        /// <summary>
        /// True only if the view is topmost.
        /// </summary>
        bool IsViewOnTop (ViewId viewId);

        /// <summary>
        /// Navigation calls act on this controller, so set it before navigating.
        /// </summary>
        void SetCurrentNavigationController (UINavigationController navigationController);

        /// <summary>
        /// Runs the operation and resolves with the resulting view component.
        /// </summary>
        Promise<T> PerformNavigationOperation<T>(UINavigationInfo info ) where T : UnityEngine.Component;

        /// <summary>
        /// Pushes a view; resolves when done.
        /// </summary>
        Promise PushView (ViewId viewId, bool animated = true);

		/// <summary>
		/// Pushes and resolves with the view's component of type T.
		/// </summary>
		Promise<T> PushView<T> (ViewId viewId, bool animated = true) where T : UnityEngine.Component;

		/// <summary>
		/// Pushes a modal view.
		/// </summary>
		Promise PushModalView (ViewId viewId);

        /// <summary>
        /// Modal push resolving with component T.
        /// </summary>
        Promise<T> PushModalView<T> (ViewId viewId) where T : UnityEngine.Component;

		/// <summary>
		/// Removes the top modal.
		/// </summary>
		void PopModalView ();

		/// <summary>
		/// Pops every view back to main.
		/// </summary>
		void PopToMain (bool animated = true);

		/// <summary>
		/// Pops to main and pushes the given view.
		/// </summary>
		/// <param name='viewId'>View to display after navigation to main menu is complete</param>
		Promise PopToMainAndPushView(ViewId viewId);

		/// <summary>
		/// Gets or sets a value indicating whether the back button (ESC / Close icon on Infobar) command is enabled.
		/// </summary>
		/// <value><c>true</c> if back button command enabled; otherwise, <c>false</c>.</value>
        bool backButtonCommandEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ANDROID-only back button command is supported.
        /// NOTE: is Android only.
        /// </summary>
        /// <value><c>true</c> if back button command enabled; otherwise, <c>false</c>.</value>
        bool androidBackButtonCommandEnabled { get; set; }

		/// <summary>
		/// Disables all input to the UI.
		/// </summary>
		void DisableUIInput(EnumBusyType busyType = EnumBusyType.None, float busyThreshold = -1f, IBusyCallback busyCallbackHandler = null);

        /// <summary>
        /// Re-enables all input to the UI
        /// </summary>
		void EnableUIInput();
		
		/// <summary>
		/// Returns whether or not UI input is currently enabled
		/// </summary>
		/// <returns><c>true</c>, if UI input is enabled, <c>false</c> otherwise.</returns>
		bool IsUIInputEnabled();
	}
}
