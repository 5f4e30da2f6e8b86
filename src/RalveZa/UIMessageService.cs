/*
 * Shows messages, errors, confirmation dialogs, tutorial dialogs and the network progress overlay
 * on top of the current navigation screen. The message panel and the network progress container
 * are created lazily by their property getters, which also fill in messageView and
 * networkProgressView. Callers therefore go through those properties before touching either view.
 * When no progress container can be built, network states fall back to native dialogs using the
 * state and text stored earlier through the setters. Modal messages lock generic input through the
 * input service. Dialogs are parented to widgets registered in containerMap by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
  public class UIMessageService : View, IMessageService
  {
    /*No delay should be specified as an argument */
    public const float NO_DURATION = -1f;

    [Inject ]
    public INavigationService navigationService { get; set; }

    [Inject ]
    public IInputService inputService { get; set; }

    [Inject (GameSceneInjection.MAIN_INJECTION_BINDER)]
    public ICrossContextInjectionBinder injectionBinder { get; set; }

    [Inject ]
    public IGameIntroService gameIntroService { get; set; }

    [Inject ]
    public BrickSetEnabledSignal brickSetEnabledSignal { get; set; }

    [Inject ]
    public IResourceLoadingService<Texture> imageLoading { get; set; }

    /// <summary>
    /// Read by ShowNetworkProgressUI, so SetNetworkProgressUIState must run before showing the
    /// overlay for the right state to appear.
    /// </summary>
    private NetworkProgressUIState networkProgressUIState;
    /// <summary>
    /// Title, message and button text are kept here only when no progress container exists. The
    /// native ServerDown dialog reads them.
    /// </summary>
    private string networkProgressTextTitle;
    private string networkProgressTextMessage;
    private string buttonText;
    /// <summary>
    /// Parent widgets for ShowDialog, keyed by caller-chosen names. Only AddDialogContainer
    /// inserts, and it keeps the first widget for a key.
    /// </summary>
    private Dictionary<string, UIWidget> containerMap = new Dictionary<string, UIWidget>();
    /// <summary>
    /// Assigned by the messagePanel getter, so code that uses messageView reads messagePanel first.
    /// </summary>
    private MessageView messageView;
    private GameObject _messagePanel;
    private GameObject gameIntroNetworkProgressGameObject;

    public bool isNetworkProgressUIVisible { get; private set; }

    /// <summary>
    /// Reading this goes through the networkProgressContainer getter, which may build the container
    /// as a side effect. It is true when no container can be made.
    /// </summary>
    public bool isNativeDialog
    {
      get{ return networkProgressContainer == null;}
      private set{ }
    }

    /// <summary>
    /// Provides the message popup, assigning both _messagePanel and messageView. It returns null
    /// only when there is no navigation controller and no object tagged message_dialog.
    /// </summary>
    private GameObject messagePanel
    {
      get
      {
        UINavigationController activeNavView = (navigationService as UINavigationService).GetCurrentNavigationController();
        GameObject popup = null;
        if (activeNavView == null)
        {
          // With no navigation controller, the tagged scene object is looked up again on each
          // read, and it replaces the cached panel.
          popup = GameObject.FindGameObjectWithTag("message_dialog");
        }
        else
        {
          // Once created, the panel is reused as long as a navigation controller exists, even if
          // the current one has changed since.
          if (_messagePanel != null)
          {
            return _messagePanel;
          }

          UIViewControllerMetaData viewMetaData = UIPrefabDataBase.ViewByViewId(ViewId.MESSAGES);
          popup = NGUITools.AddChild(activeNavView.gameObject, viewMetaData.viewPrefab.gameObject);
          popup.name = viewMetaData.name;
          // Records the new instance on the MESSAGES view metadata, so other users of that
          // metadata see the live popup.
          viewMetaData.view = popup.transform;
        }
        if (popup == null)
        {
          return null;
        }
        messageView = popup.GetComponent<MessageView>();
        _messagePanel = popup;
        return _messagePanel;
      }
    }

    private GameObject _networkProgressContainer;

    /// <summary>
    /// Lazily builds the network progress overlay under the current navigation controller. It
    /// returns null when NGUI has no root or no navigation controller is active, and callers treat
    /// null as "use native dialogs".
    /// </summary>
    private GameObject networkProgressContainer
    {
      get
      {
        // The cached container is reused unless a game-intro progress object is set, in which case
        // a new one is built.
        if (_networkProgressContainer != null && gameIntroNetworkProgressGameObject == null)
        {
          return _networkProgressContainer;
        }
        
        // we shouldn't see network progress screen when NGUI is not initialized
        if (UIRoot.list == null || UIRoot.list.Count == 0)
        {
          return null;
        }

        UINavigationController activeNavView = (navigationService as UINavigationService).GetCurrentNavigationController();
        GameObject popup = null;
        if (activeNavView == null)
        {
          return null;
        }
        gameIntroNetworkProgressGameObject = null;
        popup = activeNavView.gameObject;
        _networkProgressContainer = NGUITools.AddChild(popup, Resources.Load("Prefabs/UIExported/network_progress") as GameObject);
        _networkProgressContainer.name = "network_progress";
        // Created hidden with its button off. ShowNetworkProgressUI activates it and turns the
        // button on only when it receives a confirm action.
        _networkProgressContainer.SetActive(false);
        networkProgressView = _networkProgressContainer.GetComponent<NetworkProgressView>();
        networkProgressView.SetButtonVisible(false);
        if (_networkProgressContainer == null)
        {
          Logger.Error("NetworkProgressContainer is null, either you don't have a root object or NetworkProgress prefab is null");
          return null;
        }
        // Dependencies are injected into the view before SetInputListener runs, because the view
        // is instantiated outside the injection context.
        injectionBinder.injector.Inject(networkProgressView);
        networkProgressView.SetInputListener();
        return _networkProgressContainer;
      }
    }

    public void HideMessage()
    {
      if (messageView != null)
      {
        messageView.HideMessage();
      }
    }

    public NetworkProgressUIState GetNetworkProgressUIState()
    {
      return this.networkProgressUIState;
    }

    public void SetNetworkProgressUIState(NetworkProgressUIState progressUIState)
    {
      networkProgressUIState = progressUIState;
    }

    /// <summary>
    /// Shows either the in-game overlay or a native dialog, depending on whether a container can be
    /// built. The visible flag is set in both cases.
    /// </summary>
    public void ShowNetworkProgressUI(Action confirmAction = null)
    {
      isNetworkProgressUIVisible = true;
      if (networkProgressContainer != null)
      {
        isNativeDialog = false;
        // Dispatching false here and true in HideNetworkProgressUI brackets the time the overlay
        // is on screen.
        brickSetEnabledSignal.Dispatch(false);

        this.networkProgressContainer.SetActive(true);

        networkProgressView.UpdateProgressState(networkProgressUIState);
        networkProgressView.SetCallback(confirmAction);

        // A null action leaves the button in whatever visibility state it had before.
        if (confirmAction != null)
        {
          this.networkProgressView.SetButtonVisible(true);
        }
      }
      else
      {
        // Only Disconnected, ServerDown and BattleProcessDown produce a native dialog. Any other
        // state shows nothing on this path.
        isNativeDialog = true;
        if (networkProgressUIState == NetworkProgressUIState.Disconnected)
        {
          NativeUtil.CreateNativeMessage("Network Disconnected", "Please check your internet connection settings", "OK", confirmAction);
        }
        else if (networkProgressUIState == NetworkProgressUIState.ServerDown)
        {
          // Uses the text stored by SetNetworkProgressText. The button label defaults to "Check
          // Status" when no button text was given.
          NativeUtil.CreateNativeMessage(networkProgressTextTitle, networkProgressTextMessage, buttonText != null ? buttonText : "Check Status", confirmAction);
        }
        else if (networkProgressUIState == NetworkProgressUIState.BattleProcessDown)
        {
          NativeUtil.CreateNativeMessage("Battle Disconnected", "Network problem ?!", "OK", confirmAction);
        }
      }
    }

    /// <summary>
    /// Clears the visible flag even when there is no container, so a native dialog shown earlier
    /// still counts as hidden.
    /// </summary>
    public void HideNetworkProgressUI()
    {
      isNetworkProgressUIVisible = false;
      if (this.networkProgressContainer == null)
      {
        return;
      }

      brickSetEnabledSignal.Dispatch(true);
      this.networkProgressContainer.SetActive(false);
    }
   
    /// <summary>
    /// Progress values are dropped when the overlay cannot exist, which is the native-dialog case.
    /// </summary>
    public void UpdateNetworkProgressUI(float progress)
    {
      if (this.networkProgressContainer == null)
      {
        return;
      }
      this.networkProgressView.UpdateProgress(progress);
    }

    private NetworkProgressView networkProgressView;

    /// <summary>
    /// Arguments are treated as localization keys once localization is set up, and as literal text
    /// before that. Text goes to the live view when it exists and is stored for the native dialog
    /// otherwise.
    /// </summary>
    public void SetNetworkProgressText(string title, string message, string buttonText = null)
    {
      if (Localization.localizationHasBeenSet)
      {
        title = Localization.Get(title);
        message = Localization.Get(message);
        buttonText = Localization.Get(buttonText);
      }
      if (this.networkProgressContainer == null)
      {
        networkProgressTextTitle = title;
        networkProgressTextMessage = message;
        this.buttonText = buttonText;
      }
      else
      {
        this.networkProgressView.SetNetworkProgressText(title, message, buttonText);
      }
    }

    /// <summary>
    /// Uses networkProgressView directly, so the container must already have been built through one
    /// of the other network progress calls.
    /// </summary>
    public void SetNetworkProgressButtonVisible(bool visible)
    {
      networkProgressView.SetButtonVisible(visible);
    }

    /// <summary>
    /// Starts the message coroutine without waiting for it. ShowMessageLarge differs only in asking
    /// for the large font.
    /// </summary>
    public void ShowMessage(string msg, float secs, bool isModal)
    {
      StartCoroutine(ShowMessageCoroutine(msg, secs, isModal, false));
    }

    public void ShowMessageLarge(string msg, float secs, bool isModal)
    {
      StartCoroutine(ShowMessageCoroutine(msg, secs, isModal, true));
    }

    /// <summary>
    /// The overloads differ in which arguments they fix. Missing values default to non-modal,
    /// GameProperties.messageDuration and the normal font size, with no callback and no cancel
    /// button.
    /// </summary>
    public IEnumerator ShowMessageCoroutine(string msg)
    {
      this.messagePanel.SetActive(true);
      yield return StartCoroutine(messageView.ShowMessage(msg, false, GameProperties.messageDuration, false, messageView.normalFontSize,
            false, null, false, string.Empty, string.Empty));
    }

    public IEnumerator ShowMessageCoroutine(string msg, bool isModal)
    {
      this.messagePanel.SetActive(true);
      if (isModal)
      {
        // Input is locked before the message starts. Nothing in this method releases it.
        inputService.SetInputState(true, InputStateFlags.Generic);
      }
      yield return StartCoroutine(messageView.ShowMessage(msg, isModal, GameProperties.messageDuration, false, messageView.normalFontSize,
            false, null, false, string.Empty, string.Empty));
    }

    public IEnumerator ShowMessageCoroutine(string msg, float secs)
    {
      this.messagePanel.SetActive(true);
      yield return StartCoroutine(messageView.ShowMessage(msg, false, secs, false, messageView.normalFontSize, false,
            null, false, string.Empty, string.Empty));
    }

    public IEnumerator ShowMessageCoroutine(string msg, float secs, bool isModal, bool largeFont)
    {
      this.messagePanel.SetActive(true);
      if (isModal)
      {
        inputService.SetInputState(true, InputStateFlags.Generic);
      }

      yield return StartCoroutine(messageView.ShowMessage(msg, isModal, secs, false, messageView.normalFontSize, largeFont, null, false,
            string.Empty, string.Empty));
    }

    /// <summary>
    /// Always modal, with no timeout, and shows a confirm button. The callback, the optional cancel
    /// button and the localized button labels are passed through to the message view.
    /// </summary>
    public void ShowConfirmMessage(string msg, Action callback = null, bool showCancel = false, string okLocString = "", string cancelLocString = "")
    {
      this.messagePanel.SetActive(true);
      inputService.SetInputState(true, InputStateFlags.Generic);
      StartCoroutine(messageView.ShowMessage(msg, true, NO_DURATION, true, messageView.normalFontSize,
        false, callback, showCancel, okLocString, cancelLocString));
    }

    /// <summary>
    /// The dialog appears at once. The image loads asynchronously from the localized URL and is
    /// applied when loading finishes.
    /// </summary>
    public void ShowTutorialDialog(string title, string imageUrl, string buttonText = "OK", Action callback = null)
    {
      this.messagePanel.SetActive(true);
      messageView.ShowDialog(title, buttonText, callback);
      imageLoading.Load(Localization.Get(imageUrl)).Then(t => {messageView.UpdateTexture(t);});

    }

    public void ShowError(string msg, bool confirm = true)
    {
      StartCoroutine(ShowErrorCoroutine(msg, confirm, null));
    }

    /// <summary>
    /// Unlike the other overload, this one checks for a panel first and logs the message as an
    /// error when none can be found.
    /// </summary>
    public void ShowError(string msg, Action callback)
    {
      if (this.messagePanel == null)
      {
        Logger.Error(msg);
        return;
      }

      StartCoroutine(ShowErrorCoroutine(msg, true, callback));
    }

    /// <summary>
    /// Shows an error as a modal message with no timeout in the error font size. It is skipped
    /// while the network progress overlay is up.
    /// </summary>
    public IEnumerator ShowErrorCoroutine(string msg, bool confirm, Action callback)
    {
      // Reads the backing field rather than the property, so this check never builds the
      // container.
      if (this._networkProgressContainer != null && _networkProgressContainer.activeSelf)
      {
        // prioritise network progress !
        // if we are showing message while we see network progress ui
        // the dialog will block the input until player goes back to the game,
        // that is not what we wanna achieve
        yield break;
      }

      if (this.messagePanel != null)
      {
        this.messagePanel.SetActive(true);
        // Input is locked only for errors that need confirming. Unconfirmed errors still pass true
        // as the modal flag to the view.
        if (confirm)
        {
          inputService.SetInputState(true, InputStateFlags.Generic);
        }
        yield return StartCoroutine(messageView.ShowMessage(msg, true, NO_DURATION, confirm, messageView.errorFontSize,
          false, callback, false, string.Empty, string.Empty));
      }
    }

    /// <summary>
    /// Both arguments must be non-null. A duplicate key is logged and ignored, keeping the widget
    /// registered first.
    /// </summary>
    public void AddDialogContainer(string key, UIWidget container)
    {
      if (container == null)
      {
        throw new ArgumentNullException("container");
      }
      if (key == null)
      {
        throw new ArgumentNullException("key");
      }

      if (containerMap.ContainsKey(key))
      {
        Logger.Error("Dialog container with key '" + key + "' already exists. Ignoring.");
        return;
      }
      containerMap[key] = container;
    }

    /// <summary>
    /// Removing an absent key only logs a warning.
    /// </summary>
    public void RemoveDialogContainer(string key)
    {
      if (!containerMap.Remove(key))
      {
        Logger.Warn("Dialog container with key '" + key + "' is not present.");
      }
    }

    /// <summary>
    /// Instantiates a confirmation dialog, sets it up and parents it to the container registered
    /// under containerKey. It returns the dialog so callers can adjust it.
    /// </summary>
    public GenericConfirmationDialogView ShowDialog(string title, string text, Action<DialogResult> callback = null,
      DialogType dType = DialogType.YesNo, string containerKey = null, GenericConfirmationDialogView dialogPrefab = null)
    {
      // With no key, the default container is registered again on every call, replacing the one
      // registered before so the current navigation controller is used.
      if (containerKey == null)
      {
        containerKey = "MAIN_DIALOG_CONTAINER";
        UINavigationController activeNavView = (navigationService as UINavigationService).GetCurrentNavigationController();
        GameObject popup = null;
        if (activeNavView == null)
        {
          // With no navigation controller, the dialog goes under the first NGUI root, which must
          // exist.
          popup = UIRoot.list[0].gameObject;
        }
        else
        {
          popup = activeNavView.gameObject;
        }
        containerMap.Remove(containerKey);
        // GetComponentInChildren also checks the object itself, so the first UIWidget found on it
        // or in its children becomes the container.
        AddDialogContainer(containerKey, popup.GetComponentInChildren<UIWidget>());
      }
      if (dialogPrefab == null)
      {
        dialogPrefab = Resources.Load<GenericConfirmationDialogView>("Prefabs/UI/ConfirmationDialog");
      }

      GenericConfirmationDialogView dialog = (GenericConfirmationDialogView) GameObject.Instantiate(dialogPrefab);
      dialog.Setup(title, text, dType, callback);
      // A key that was never registered makes the dictionary indexer throw KeyNotFoundException.
      UIWidget parent = containerMap[containerKey];
      parent.transform.AddChild(dialog);
      // Scale is reset after parenting so the dialog is not scaled by the parent's transform.
      dialog.transform.localScale = Vector3.one;
      return dialog;
    }
  }
}
