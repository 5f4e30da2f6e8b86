/*
 * HQ laser super-power action; text is the unlocalized key and priority is the base's settable
 * value.
 */
namespace RalveZa
{
	public class HqLaserSuperPowerAction : BaseSuperPowerAction
	{
		public HqLaserSuperPowerAction ()
		{
		}

		public override string actionText
		{
			get { return "HQ_LASER"; }
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.HQ_LASER; }
		}
	}
}
