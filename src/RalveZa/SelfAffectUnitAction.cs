/*
 * Self-affecting unit action with the AFFECT identifier and low priority; its text localizes the
 * associated component's name, so that component must be set.
 */
using UnityEngine;

namespace RalveZa
{
	public class SelfAffectUnitAction : BaseUnitAction
	{
		public SelfAffectUnitAction ()
		{
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.AFFECT; }
		}

		public override string actionText 
		{
		    get { return Localization.Get(associatedComponent.name); }
		}

		public override int priority
		{
			get { return MatchActionPriority.PRIORITY_LOW; }
		}
	}
}
