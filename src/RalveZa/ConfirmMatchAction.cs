/*
 * Confirm action with localized text; priority 70 sorts it after unload (65) and just before undo
 * and cancel.
 */
namespace RalveZa
{
    public class ConfirmMatchAction : BaseMatchAction
    {
        public ConfirmMatchAction()
        {

        }

        public override MatchActionIdentifier actionIdentifier
        {
            get { return MatchActionIdentifier.CONFIRM; }
        }

        public override string actionText
        {
            get { return Localization.Get("CONFIRM"); }
        }

        public override int priority
        {
            get { return MatchActionPriority.PRIORITY_CONFIRM; }
        }
    }
}
