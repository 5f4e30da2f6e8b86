/*
 * Three ways an auth error is presented: message, dialog or confirm dialog.
 */
namespace RalveZa
{
    public enum TurboAuthErrorType
    {
        MESSAGE,
        DIALOG,
        CONFIRM_DIALOG
    }
}
