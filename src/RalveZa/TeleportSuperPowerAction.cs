/*
 * Teleport super-power action; text is the unlocalized key and priority is the base's settable
 * value.
 */
namespace RalveZa
{
	public class TeleportSuperPowerAction : BaseSuperPowerAction
	{
		public TeleportSuperPowerAction ()
		{
		}

		public override string actionText
		{
			get { return "SP_TELEPORT"; }
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.SP_TELEPORT; }
		}
	}
}
