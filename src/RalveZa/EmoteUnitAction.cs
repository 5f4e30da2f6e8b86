/*
 * Emote action for a unit, with localized text and low priority (50), so it sorts after attack and
 * create.
 */
namespace RalveZa
{
	public class EmoteUnitAction : BaseUnitAction
	{
		public EmoteUnitAction ()
		{
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.EMOTE; }
		}

		public override string actionText
		{
			get { return Localization.Get("EMOTE_ACTION"); }
		}

		public override int priority
		{
			get { return MatchActionPriority.PRIORITY_LOW; }
		}
	}
}
