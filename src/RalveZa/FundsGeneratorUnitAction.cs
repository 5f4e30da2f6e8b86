/*
 * Unit action that generates funds, labeled by a localized key and sorted among the other
 * low-priority (50) actions, after attack.
 */
namespace RalveZa
{
	public class FundsGeneratorUnitAction : BaseUnitAction
	{
		public FundsGeneratorUnitAction ()
		{
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.FUNDS_GENERATE; }
		}

		public override string actionText
		{
			get { return Localization.Get("FUNDS_GENERATE"); }
		}

		public override int priority
		{
			get { return MatchActionPriority.PRIORITY_LOW; }
		}
	}
}
