// Stand-ins for iOS Native's dialogs (IOSDialog, IOSMessage, IOSDialogResult): they print their
// text and stand open until a button is tapped: a dialog's first (YES) or second (NO), a message's only one.
using System;

public enum IOSDialogResult
{
    YES,
    NO
}

public class IOSDialog : NativePopup
{
    public event Action<IOSDialogResult> OnComplete;

    public static IOSDialog Create(string title, string message, string yes, string no)
    {
        return Show<IOSDialog>(title, message, yes, no);
    }

    protected override void Answer(int button)
    {
        if (OnComplete != null)
        {
            OnComplete(button == 0 ? IOSDialogResult.YES : IOSDialogResult.NO);
        }
    }
}

public class IOSMessage : NativePopup
{
    public event Action OnComplete;

    public static IOSMessage Create(string title, string message, string ok)
    {
        return Show<IOSMessage>(title, message, ok);
    }

    protected override void Answer(int button)
    {
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
