/*
 * Attack action for a unit, with high priority (20) so it sorts ahead of create and low-priority
 * actions.
 */
namespace RalveZa
{
	public class AttackUnitAction : BaseUnitAction
	{
        private readonly string actionTextLocKey;
		
        public AttackUnitAction (string actionText = null)
		{
            this.actionTextLocKey = actionText;
        }

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.ATTACK; }
		}

		public override string actionText

		{
		    // A null key from the constructor falls back to the associated component's name, which
		    // must then be set.
		    get { return Localization.Get(actionTextLocKey ?? associatedComponent.name); }
        }

		public override int priority
		{
			get { return MatchActionPriority.PRIORITY_HIGH; }
		}
	}
}
