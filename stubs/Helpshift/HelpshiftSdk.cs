// Stand-in for the Helpshift SDK's HelpshiftSdk (customer support). Support is not rebuilt: the
// calls are accepted and do nothing.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public void install(string apiKey, string domainName, string appId)
        {
        }

        public void setSDKLanguage(string locale)
        {
        }

        public void requestUnreadMessagesCount(bool isAsync)
        {
        }

        public void registerForPush(string deviceToken)
        {
        }

        public void showFAQs(Dictionary<string, object> configMap)
        {
        }
    }
}
