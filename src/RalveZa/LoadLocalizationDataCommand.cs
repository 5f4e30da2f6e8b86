/*
 * Holds the startup sequence until localization data has loaded. When loading ends on a slow
 * carrier connection and the warning has never been shown, it shows a one-time network warning
 * dialog and completes only after the dialog is answered. In every other case it completes at
 * once.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
    public class LoadLocalizationDataCommand : Command
    {
        [Inject] public ILocalizationDataProvider localizationData { get; set; }
        [Inject] public IMessageService messageService { get; set; }

        public override void Execute()
        {
            Retain();

            Logger.Log("LoadLocalizationDataCommand", GameLoggerLevel.COMMANDS);

            localizationData.Init(LocaleDataComplete);
        }

        private void LocaleDataComplete(bool ok, string status)
        {
            // The PlayerPrefs key acts as a shown-once flag. It is written before the dialog
            // opens, so the warning is not shown again even if the app closes before the user
            // answers.
            if (SkuInfoUtil.IsSlowCarrierConnection() && !PlayerPrefs.HasKey(PlayerPrefsInt.NETWORK_INFO_DIALOG.key))
            {
                PlayerPrefs.SetInt(PlayerPrefsInt.NETWORK_INFO_DIALOG.key, 1);

                GenericConfirmationDialogView prefab = Resources.Load<GenericConfirmationDialogView>("Prefabs/UI/NetworkInfoDialog");
                var dialog = messageService.ShowDialog("POPUP_LOGIN_CONNECTION_WARNING_TITLE",
                                                        "POPUP_LOGIN_CONNECTION_WARNING_BODY",
                                                        OnCallback,
                                                        DialogType.Ok,
                                                        dialogPrefab: prefab);

                dialog.SetButtonKeys("POPUP_LOGIN_CONNECTION_WARNING_OKAY");
            }
            else { Complete(); }
        }

        /// <summary>
        /// Any dialog result finishes the command; only the Ok type is requested.
        /// </summary>
        private void OnCallback(DialogResult result)
        {
            Complete();
        }

        private void Complete()
        {
            Logger.Log("Localization Data Complete", GameLoggerLevel.DATA_PROVIDER);
            // Ends the Retain made in Execute.
            Release();
        }
    }
}
