/*
 * Bomb super-power action whose text is the unlocalized key and whose priority is the base's
 * settable value.
 */
namespace RalveZa
{
	public class BombSuperPowerAction : BaseSuperPowerAction
	{
		public BombSuperPowerAction ()
		{
		}

		public override string actionText
		{
			get { return "SP_BOMB"; }
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.SP_BOMB; }
		}
	}
}
