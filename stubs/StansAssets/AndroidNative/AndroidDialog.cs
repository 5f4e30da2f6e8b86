// Stand-ins for Android Native's dialogs (AndroidDialog, AndroidMessage, AndroidDialogResult): they
// print their text and stand open until a button is tapped: a dialog's first (YES) or second (NO), a
// message's closing (CLOSED).
using System;

public enum AndroidDialogResult
{
    YES,
    NO,
    CLOSED
}

public class AndroidDialog : NativePopup
{
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        return Show<AndroidDialog>(title, message, yes, no);
    }

    protected override void Answer(int button)
    {
        if (ActionComplete != null)
        {
            ActionComplete(button == 0 ? AndroidDialogResult.YES : AndroidDialogResult.NO);
        }
    }
}

public class AndroidMessage : NativePopup
{
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidMessage Create(string title, string message)
    {
        return Show<AndroidMessage>(title, message);
    }

    public static AndroidMessage Create(string title, string message, string ok)
    {
        return Show<AndroidMessage>(title, message, ok);
    }

    protected override void Answer(int button)
    {
        if (ActionComplete != null)
        {
            ActionComplete(AndroidDialogResult.CLOSED);
        }
    }
}
