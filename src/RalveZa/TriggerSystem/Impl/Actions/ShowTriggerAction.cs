/*
 * Opens the message portal as a modal view, but only when the message portal service reports news
 * items to show. Otherwise it does nothing. In both cases it finishes in one step.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("ShowNews", "Show news", "General", "Show news.",
        "    Show news.")]
public class ShowTriggerAction : TriggerAction {

    [Inject] public IMessagePortalService messagePortalService { get; set; }
    [Inject] public INavigationService navigationService         { get; set; }

    public override IEnumerator Execute() {

        bool areAnyNewsItems = messagePortalService.AreThereNewsItemsToShow();
        if(areAnyNewsItems)
        {
            navigationService.PushModalView(ViewId.MESSAGE_PORTAL);
        }
        yield break;
    }
}

}
