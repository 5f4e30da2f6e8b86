using strange.extensions.command.impl;
using Helpshift;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa
{
    public class StartHelpshiftCommand : Command
    {
        const string iosApiKey = "YOUR_HELPSHIFT_API_KEY";
        const string androidApiKey = "YOUR_HELPSHIFT_API_KEY";
        const string domain = "support.example";
        const string iOSAppId = "YOUR_HELPSHIFT_IOS_APP_ID";
        const string androidAppId = "YOUR_HELPSHIFT_ANDROID_APP_ID";


        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {

            Logger.Log("StartHelpshiftCommand");

            string appId = string.Empty;
            string apiKey = string.Empty;

#if UNITY_IOS
            apiKey = iosApiKey;
            appId = iOSAppId;
#elif UNITY_ANDROID
            apiKey = androidApiKey;
            appId = androidAppId;
#endif

            HelpshiftSdk _his = HelpshiftSdk.getInstance();
            _his.install(apiKey, domain, appId);
            string languageString = PlayerPrefs.GetString("Language", GetLocalePlugin.GetCurrentLanguage());
            if (!string.IsNullOrEmpty(languageString))
            {
                _his.setSDKLanguage(languageString);
            }
        }
    }
}
