/*
 * Quits the application, either at once or after the user confirms a native force-restart popup.
 * With no_popup set, it quits directly. Otherwise it shows the popup with the injected text, or
 * the default FORCE_RESTART message when the text is null or empty, and retains the command until
 * the popup callback quits and releases it.
 */
namespace RalveZa
{
    using UnityEngine;
    using strange.extensions.command.impl;

    public class QuitAppCommand : Command
    {
        [Inject]
        public string text_body { get; set; }

        [Inject]
        public bool no_popup { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        /// <summary>
        /// Set on the first Execute so that a repeated Execute on the same instance returns early
        /// instead of showing a second popup or quitting twice.
        /// </summary>
        private bool waitingOnQuit = false;

        public override void Execute()
        {
            if (waitingOnQuit)
            {
                return;
            }
            waitingOnQuit = true;

            if (no_popup)
            {
                DoQuit();
            }
            else
            {
                NativeUtil.CreateNativeMessage(NativePopupType.FORCE_RESTART.title,
                                               string.IsNullOrEmpty(text_body) ? NativePopupType.FORCE_RESTART.message : text_body,
                                               NativePopupType.FORCE_RESTART.ok,
                                               (() => PopupCallback()));
                // Retained so that the command outlives Execute until PopupCallback releases it.
                Retain();
            }
        }

        private void PopupCallback()
        {
            // Quit is requested before Release, so the command is still retained when
            // Application.Quit is called.
            DoQuit();
            Release();
        }

        private void DoQuit()
        {
            Logger.Log("QuitApp");
            Application.Quit();
        }
    }
}
