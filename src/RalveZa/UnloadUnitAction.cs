/*
 * Unload action for a unit holding another, which it carries; priority 65 sorts it between wait
 * (60) and confirm (70).
 */
namespace RalveZa
{
	public class UnloadUnitAction : BaseUnitAction
	{
		public UnloadUnitAction ()
		{
		}

		public override MatchActionIdentifier actionIdentifier
		{
			get { return MatchActionIdentifier.UNLOAD; }
		}

		public override string actionText
		{
            // The localized format string gets an empty argument, so any {0} placeholder is
            // blanked.
            get { return string.Format(Localization.Get("UNLOAD_ACTION"), string.Empty); }
		}

		public override int priority
		{
			get { return MatchActionPriority.PRIORITY_UNLOAD; }
		}

		/// <summary>
		/// Gets or sets the loaded unit.
		/// </summary>
		/// <value>The loaded unit.</value>
		public UnitModel loadedUnit
		{
			get;
			set;
		}
	}
}
