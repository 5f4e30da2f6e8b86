// Stand-ins for iOS Native's dialogs (IOSDialog, IOSMessage, IOSDialogResult): they print their
// text and answer their cancel button (NO), or, for a message, its only button.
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

    protected override void Cancel()
    {
        if (OnComplete != null)
        {
            OnComplete(IOSDialogResult.NO);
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

    protected override void Cancel()
    {
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
