/*
 * Opens the contextual dialog through the navigation service as a PUSH operation. Once the view is
 * available, it anchors the dialog to the widget found by marker ID, centered, with the given text
 * and size. Execute returns right after making the navigation request, so the action waits neither
 * for the dialog to appear nor for it to close.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("ShowDialog", "Show generic dialog", "General", "Show generic dialog.",
        "    Show generic dialog with text ({0}) at marker ({1}) with width ({2}) and height ({3}).")]
public class ShowDialogTriggerAction : TriggerAction {

    [TriggerParam(0, "Text")]
    private string text {
        get { return GetParamValue<string>(0); }
    }

    [TriggerParam(1, "Marker ID")]
    private string markerId {
        get { return GetParamValue<string>(1); }
    }

    [TriggerParam(2, "Dialog Width")]
    private int width {
        get { return GetParamValue<int>(2); }
    }

    [TriggerParam(3, "Dialog Height")]
    private int height {
        get { return GetParamValue<int>(3); }
    }

    [Inject]
    public INavigationService navigationService { get; set; }

    [Inject]
    public ITriggerIDService triggerIdService { get; set; }

    public override IEnumerator Execute() {
        navigationService.PerformNavigationOperation<ContextualDialogView>(
                new UINavigationInfo(UINavigationOperationType.PUSH, ViewId.CONTEXTUAL_DIALOG, true)).Then((ContextualDialogView dialog) => {
                    
            // The alignment is fixed, not a trigger parameter: centered on both axes and laid out
            // vertically.
            var alignment = new DialogAlignment(DialogVerticalAlignment.Center, DialogHorizontalAlignment.Center, DialogDirectionAlignment.Vertical);
            // This runs inside the Then callback, so the marker is looked up when the dialog is
            // ready rather than when Execute starts. A marker without a UIWidget logs an error,
            // and Init still receives the missing widget.
            var widget = triggerIdService.GetWidgetByID(markerId).GetComponent<UIWidget>();
            if(widget == null) {
                Logger.Error("Using trigger Id component without an associated UIWidget component");
            }
            // Size is passed from the width and height parameters.
            dialog.Init(widget, text, alignment, width, height);
        });
        yield break;
    }
}

}
