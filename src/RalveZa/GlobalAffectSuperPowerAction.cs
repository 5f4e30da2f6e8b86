/*
 * Super-power action with the SP_ATTACK_BUFF identifier; its text is the associated component's
 * unlocalized name, so that component must be set.
 */
using UnityEngine;

namespace RalveZa
{
	public class GlobalAffectSuperPowerAction : BaseSuperPowerAction
	{
		public GlobalAffectSuperPowerAction ()
		{
		}

		public override string actionText
		{
			get { return associatedComponent.name; }
		}

		public override MatchActionIdentifier actionIdentifier
		{
	        get { return MatchActionIdentifier.SP_ATTACK_BUFF; }
		}
	}
}
