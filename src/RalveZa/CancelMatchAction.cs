/*
 * Back action with the CANCEL identifier and localized "BACK" text; priority 72 sorts it after
 * confirm and undo, ahead only of LOWEST.
 */
namespace RalveZa
{
    public class CancelMatchAction : BaseMatchAction 
    {
        public CancelMatchAction() 
        {
        }

        public override MatchActionIdentifier actionIdentifier
        {
            get { return MatchActionIdentifier.CANCEL; }
        }

        public override string actionText
        {
            get { return Localization.Get ("BACK"); }
        }

        public override int priority
        {
            get { return MatchActionPriority.PRIORITY_CANCEL; }
        }
    }
}
